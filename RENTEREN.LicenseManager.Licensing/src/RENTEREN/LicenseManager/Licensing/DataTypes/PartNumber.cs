namespace RENTEREN.LicenseManager.Licensing.DataTypes
{
    /// <summary>
    /// Defines a unique part number for a license.
    /// </summary>
    /// <seealso cref="DataTypes.ValueObject{T}" />
    public sealed class PartNumber : ValueObject<string>
    {
        /// <summary>
        /// Part numbers may be 1 to 25 characters long.
        /// </summary>
        private static readonly int _maximumLength = 25;
        private static readonly int _minimumLength = 1;
        private static readonly string _namePattern = Strings.PartNumberNamePattern;

        /// <summary>
        /// Initializes a new instance of the <see cref="PartNumber"/> class.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public PartNumber(string value)
            : base(value)
        {
            Validation.Validator.ThrowIfNull(value, nameof(value));
            Validation.Validator.InclusiveBetween(
                                    value.Length,
                                    _minimumLength,
                                    _maximumLength,
                                    nameof(value));
            // The length check runs first, so the pattern is applied only to non-null values of
            // allowed length.
            Validation.Validator.MatchesPattern(value, _namePattern, nameof(value));
        }
    }
}
