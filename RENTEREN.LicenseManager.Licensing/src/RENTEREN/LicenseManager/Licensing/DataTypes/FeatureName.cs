namespace RENTEREN.LicenseManager.Licensing.DataTypes
{
    /// <summary>
    /// Defines a unique name for a feature.
    /// </summary>
    /// <seealso cref="DataTypes.ValueObject{T}" />
    public sealed class FeatureName : ValueObject<string>
    {
        private static readonly int _maximumLength = 30;
        private static readonly int _minimumLength = 1;
        private static readonly string _namePattern = Strings.FeatureNameNamePattern;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureName"/> class.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public FeatureName(string value)
            : base(value)
        {
            // The null check runs before the length check so that value.Length cannot throw.
            Validation.Validator.ThrowIfNull(value, nameof(value));
            // Accepts 1 to 30 characters, both ends included.
            Validation.Validator.InclusiveBetween(
                                    value.Length,
                                    _minimumLength,
                                    _maximumLength,
                                    nameof(value));
            Validation.Validator.MatchesPattern(value, _namePattern, nameof(value));
        }
    }
}
