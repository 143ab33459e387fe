namespace AboutBox
{
    /// <summary>
    /// Represents the value of HTTP request and response headers.
    /// </summary>
    internal sealed class HeaderValue : RENTEREN.LicenseManager.Licensing.DataTypes.ValueObject<string>
    {
        /// <summary>
        /// Creates an instance of the HeaderValue class using the specified string as its content.
        /// </summary>
        /// <param name="value">A potential HTTP request or response header value.</param>
        /// <exception cref="T:System.ArgumentException"><paramref name="value" /> is not a valid header value.</exception>
        public HeaderValue(string value)
            :
            base(value)
        {
            // Rejects null, empty, over-long values and values with any byte outside the allowed
            // set.
            if (!AboutBox.HeaderValue.IsValid(value))
            {
                throw new System.ArgumentException(App.Strings.StringTable.StringEntry336());
            }
        }
        /// <summary>
        /// Determines whether the specified string is a valid header value.
        /// </summary>
        /// <param name="candidate">The string to test for header value validity.</param>
        /// <returns><see langword="true"/> when <paramref name="candidate"/> is a valid header value; otherwise false.</returns>
        public static bool IsValid(string candidate)
        {
            // A value of exactly 128 chars is accepted; 129 is rejected.
            return !string.IsNullOrEmpty(candidate) && candidate.Length <= AboutBox.HeaderValue.MAX_CHARS && System.Linq.Enumerable.All(System.Text.Encoding.UTF8.GetBytes(candidate), AboutBox.HeaderValue.Predicate);
        }

        private const int MAX_CHARS = 128;

        /// <summary>
        /// Letters, digits, space and the listed punctuation only; a colon or comma, for example,
        /// makes the value invalid.
        /// </summary>
        private static readonly System.Func<byte, bool> Predicate =
            w =>
                AboutBox.ByteClassifier.IsLetter(w)
                || AboutBox.ByteClassifier.IsDigit(w)
                || (w == 46)    // FULL STOP
                || (w == 47)    // SOLIDUS
                || (w == 32)    // SPACE
                || (w == 45)    // HYPHEN
                || (w == 43)    // PLUS SIGN
                || (w == 40)    // LEFT PARENTHESIS
                || (w == 41)    // RIGHT PARENTHESIS
                || (w == 59);   // SEMICOLON
    }
}
