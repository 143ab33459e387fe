namespace RENTEREN.LicenseManager.Licensing.DataTypes
{
    /// <summary>
    /// Defines a unique name for a license.
    /// </summary>
    /// <seealso cref="DataTypes.ValueObject{T}" />
    public sealed class LicenseName : ValueObject<string>
    {
        private static readonly int _maximumLength = 128;
        private static readonly int _minimumLength = 1;
        private static readonly string _namePattern = Strings.LicenseNameNamePattern;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseName"/> class.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public LicenseName(string value)
            : base(value)
        {
            Validation.Validator.ThrowIfNull(value, nameof(value));
            // Accepts 1 to 128 characters, both ends included.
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
