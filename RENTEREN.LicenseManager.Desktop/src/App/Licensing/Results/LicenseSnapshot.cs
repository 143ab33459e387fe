namespace App.Licensing.Results
{
    /// <summary>
    /// Represents an empty response holding no host identifier, token or status.
    /// </summary>
    internal sealed class LicenseSnapshot : App.Licensing.IHostResponse, AboutBox.IHostStatus
    {
        /// <summary>
        /// Gets the host identifier.
        /// </summary>
        public RENTEREN.LicenseManager.Licensing.DataTypes.HostID HostId { get; }
        /// <summary>
        /// Gets the token returned by the License Server.
        /// </summary>
        public AboutBox.HexToken Envelope { get; }
        /// <summary>
        /// Gets the status code of the response.
        /// </summary>
        public RENTEREN.LicenseManager.Desktop.Net.Licensing.StatusCode Status { get; }
    }
}
