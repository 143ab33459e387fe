namespace AboutBox
{
    /// <summary>
    /// Represents a resource path in an HTTP request line.
    /// </summary>
    internal sealed class ResourcePath : RENTEREN.LicenseManager.Licensing.DataTypes.ValueObject<string>
    {
        /// <summary>
        /// Creates an instance of the ResourcePath class using the specified string as its content.
        /// </summary>
        /// <param name="value">A potential resource path.</param>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="value" /> was <see langword="null" />.</exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="value" /> is empty, too long or does not match the resource path pattern.</exception>
        public ResourcePath(string value)
            :
            base(value)
        {
            // Checked before reading Length, which would otherwise throw on null.
            RENTEREN.LicenseManager.Licensing.Validation.Validator.ThrowIfNull(value, App.Strings.StringTable.StringEntry336());
            // Length must be 1 to 128 inclusive, so an empty path is rejected before the pattern
            // is tried.
            RENTEREN.LicenseManager.Licensing.Validation.Validator.InclusiveBetween(value.Length, AboutBox.ResourcePath.MinLength, AboutBox.ResourcePath.MaxLength, App.Strings.StringTable.StringEntry9());
            // Runs last, so only non-null strings of valid length reach the pattern match.
            RENTEREN.LicenseManager.Licensing.Validation.Validator.MatchesPattern(value, AboutBox.ResourcePath.Pattern, App.Strings.StringTable.StringEntry9());
        }

        private static readonly int MaxLength = 128;
        private static readonly int MinLength = 1;
        private static readonly string Pattern = App.Strings.StringTable.StringEntry337();
    }
}
