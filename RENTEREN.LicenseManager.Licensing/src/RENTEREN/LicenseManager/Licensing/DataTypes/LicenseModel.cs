namespace RENTEREN.LicenseManager.Licensing.DataTypes
{
    /// <summary>
    /// Defines a unique model for a license.
    /// </summary>
    /// <seealso cref="DataTypes.ValueObject{T}" />
    public sealed class LicenseModel : ValueObject<string>
    {
        /// <summary>
        /// These bounds run before the list check, so a value outside 7 to 20 characters fails even
        /// when it would otherwise be a supported model.
        /// </summary>
        private static readonly int _maximumLength = 20;
        private static readonly int _minimumLength = 7;
        private static readonly string[] _supportedModels = new[]
        {
           Strings.NodeLocked,
            Strings.Perpetual,
            Strings.Server,
            Strings.Subscription
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseModel" /> class.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public LicenseModel(string value)
            : base(value)
        {
            Validation.Validator.ThrowIfNull(value, nameof(value));
            Validation.Validator.InclusiveBetween(
                                    value.Length,
                                    _minimumLength,
                                    _maximumLength,
                                    nameof(value));
            // The value must equal one of the four model strings in the list above.
            Validation.Validator.Includes(value, _supportedModels, nameof(value));
        }
    }
}
