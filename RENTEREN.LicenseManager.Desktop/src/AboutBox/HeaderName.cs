namespace AboutBox
{
    /// <summary>
    /// Represents an HTTP request or response header name.
    /// </summary>
    internal sealed class HeaderName : RENTEREN.LicenseManager.Licensing.DataTypes.ValueObject<string>
    {
        /// <summary>
        /// Creates an instance of the HeaderName class using the specified string as its content.
        /// </summary>
        /// <param name="value">A potential HTTP request or response header name.</param>
        /// <exception cref="T:System.ArgumentException"><paramref name="value" /> is not a valid header name.</exception>
        public HeaderName(string value)
            :
            base(value)
        {
            // The base constructor runs first, so the value is stored before this check throws.
            if (!AboutBox.HeaderName.IsValid(value))
            {
                throw new System.ArgumentException(App.Strings.StringTable.StringEntry336());
            }
        }

        /// <summary>
        /// Determines whether the specified string is a valid header name.
        /// </summary>
        /// <param name="candidate">The string to test for header name validity.</param>
        /// <returns><see langword="true"/> when <paramref name="candidate"/> is a valid header name; otherwise false.</returns>
        public static bool IsValid(string candidate)
        {
            // Length counts UTF-16 chars, while the byte test runs on UTF-8 bytes, so every byte
            // of a multi-byte character must also pass the predicate.
            return !string.IsNullOrEmpty(candidate) && candidate.Length <= AboutBox.HeaderName.MAX_CHARS && System.Linq.Enumerable.All(System.Text.Encoding.UTF8.GetBytes(candidate), AboutBox.HeaderName.Predicate);
        }

        private const int MAX_CHARS = 64;

        /// <summary>
        /// Only letters and hyphen (45) are allowed; digits, underscores and spaces make a name
        /// invalid.
        /// </summary>
        private static readonly System.Func<byte, bool> Predicate =
            w =>
                AboutBox.ByteClassifier.IsLetter(w)
                || (w == 45);
    }
}
