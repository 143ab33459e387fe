namespace AboutBox
{
    /// <summary>
    /// Represents a token of hexadecimal digits.
    /// </summary>
    internal sealed class HexToken : RENTEREN.LicenseManager.Licensing.DataTypes.ValueObject<string>
    {
        /// <summary>
        /// Creates an instance of the HexToken class using the specified value.
        /// </summary>
        /// <param name="value">A hexadecimal token.</param>
        /// <exception cref="System.ArgumentException"><paramref name="value"/> is not a valid token.</exception>
        public HexToken(string value) : base(value)
        {
            // The base constructor stores the value before this check can throw.
            if (!this.IsValid(value))
            {
                throw new System.ArgumentException(App.Strings.StringTable.StringEntry338(), App.Strings.StringTable.StringEntry336());
            }
        }

        private bool IsValid(string candidate)
        {
            // Exactly 32 characters, each 0-9, a-f or A-F; upper and lower case are both accepted.
            return !string.IsNullOrEmpty(candidate) && candidate.Length == 32 && System.Linq.Enumerable.All(System.Text.Encoding.UTF8.GetBytes(candidate),
            w => (48 <= w && w <= 57) || (97 <= w && w <= 102) || (65 <= w && w <= 70));
        }
    }
}
