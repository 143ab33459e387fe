namespace App.Licensing
{
    /// <summary>
    /// Represents the host identifier and status read from a response of the License Server.
    /// </summary>
    internal class LicenseResult : AboutBox.IHostStatus
    {
        /// <summary>
        /// Creates an instance of the LicenseResult class from the specified request and its response.
        /// </summary>
        /// <param name="request">The request object holding the response.</param>
        /// <remarks>When the response cannot be read, the status is reset and no host identifier is set.</remarks>
        public LicenseResult(AboutBox.IRequestMessage request)
        {
            // Any exception from a null request or an unreadable header leaves Status at its
            // default and HostId at null, so callers get a failed result rather than an exception.
            try
            {
                RENTEREN.LicenseManager.Licensing.Validation.Validator.ThrowIfNull(request, App.Strings.StringTable.StringEntry440());
                this.Status = request.ResponseStatus;
                // The host identifier is only read for an Ok response; for any other status HostId
                // stays null while Status keeps the server's code.
                if (this.Status == RENTEREN.LicenseManager.Desktop.Net.Licensing.StatusCode.Ok)
                {
                    // GetHeader returns null for an absent header, so a missing header throws here
                    // and lands in the catch block.
                    this.HostId = new RENTEREN.LicenseManager.Licensing.DataTypes.HostID(request.GetHeader(AboutBox.HeaderTokens.HostIdToken).Value);
                }
            }
            catch
            {
                this.Status = default(RENTEREN.LicenseManager.Desktop.Net.Licensing.StatusCode);
                this.HostId = null;
            }
        }
        /// <summary>
        /// Gets the host identifier.
        /// </summary>
        public RENTEREN.LicenseManager.Licensing.DataTypes.HostID HostId { get; protected set; }
        /// <summary>
        /// Gets the status code of the response.
        /// </summary>
        public RENTEREN.LicenseManager.Desktop.Net.Licensing.StatusCode Status { get; protected set; }
    }
}
