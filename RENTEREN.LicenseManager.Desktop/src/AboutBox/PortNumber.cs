namespace AboutBox
{
    /// <summary>
    /// Represents the network port of the License Server.
    /// </summary>
    internal sealed class PortNumber : RENTEREN.LicenseManager.Licensing.DataTypes.ValueObject<int>
    {
        /// <summary>
        /// Creates a port number for the specified value.
        /// </summary>
        /// <param name="value">The port number.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="value"/> is not the License Server port.</exception>
        public PortNumber(int value) : base(value)
        {
            // Minimum and maximum are the same, so 8030 is the only value that passes; any other
            // port throws.
            RENTEREN.LicenseManager.Licensing.Validation.Validator.InclusiveBetween(value, AboutBox.PortNumber.ServerPort, AboutBox.PortNumber.ServerPort, App.Strings.StringTable.StringEntry9());
        }

        /// <summary>
        /// The only permitted port number.
        /// </summary>
        private static readonly int ServerPort = 8030;
    }
}
