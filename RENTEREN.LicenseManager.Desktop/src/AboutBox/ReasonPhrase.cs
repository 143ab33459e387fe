namespace AboutBox
{
    /// <summary>
    /// Represents the reason phrase in an HTTP status line.
    /// </summary>
    internal sealed class ReasonPhrase : RENTEREN.LicenseManager.Licensing.DataTypes.ValueObject<string>
    {
        /// <summary>
        /// Creates an instance of the ReasonPhrase class using the specified string as its content.
        /// </summary>
        /// <param name="value">A potential reason phrase.</param>
        /// <exception cref="T:System.ArgumentException"><paramref name="value" /> is not a valid reason phrase.</exception>
        public ReasonPhrase(string value)
            :
            base(value)
        {
            // Rejects null, empty, over-long values and any byte that is not a letter or space.
            if (!AboutBox.ReasonPhrase.IsValid(value))
            {
                throw new System.ArgumentException(App.Strings.StringTable.StringEntry336());
            }
        }
        /// <summary>
        /// Determines whether the specified string is a valid reason phrase.
        /// </summary>
        /// <param name="candidate">The string to test for reason phrase validity.</param>
        /// <returns><see langword="true"/> when <paramref name="candidate"/> is a valid reason phrase; otherwise false.</returns>
        public static bool IsValid(string candidate)
        {
            // Digits and punctuation are not allowed, so a phrase such as "Not-Found" is rejected.
            return !string.IsNullOrEmpty(candidate) && candidate.Length <= AboutBox.ReasonPhrase.MAX_CHARS && System.Linq.Enumerable.All(System.Text.Encoding.UTF8.GetBytes(candidate), AboutBox.ReasonPhrase.Predicate);
        }

        private const int MAX_CHARS = 128;

        /// <summary>
        /// Only letters and the space byte pass.
        /// </summary>
        private static readonly System.Func<byte, bool> Predicate =
            w =>
                AboutBox.ByteClassifier.IsLetter(w)
                || (w == ((byte)' '));
    }
}
