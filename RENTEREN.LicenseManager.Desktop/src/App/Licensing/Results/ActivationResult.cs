namespace App.Licensing.Results
{
    /// <summary>
    /// Represents a response of the License Server that carries a token for a known host.
    /// </summary>
    internal sealed class ActivationResult : App.Licensing.LicenseResult, App.Licensing.IHostResponse, AboutBox.IHostStatus
    {
        private readonly AboutBox.HexToken envelope;

        /// <summary>
        /// Creates an instance of the ActivationResult class from the specified request and expected host identifier.
        /// </summary>
        /// <param name="request">The request object holding the response.</param>
        /// <param name="hostId">The host identifier the response must match.</param>
        /// <remarks>When the response does not belong to <paramref name="hostId"/>, no host identifier is set; when it cannot be read, the status is reset as well.</remarks>
        public ActivationResult(AboutBox.IRequestMessage request, RENTEREN.LicenseManager.Licensing.DataTypes.HostID hostId)
            :
            base(request)
        {
            // The base constructor has already read Status and HostId; this block only decides
            // whether the result belongs to the expected host.
            try
            {
                RENTEREN.LicenseManager.Licensing.Validation.Validator.ThrowIfNull(request, App.Strings.StringTable.StringEntry440());
                // Both checks must hold: an Ok response whose host identifier equals hostId. Any
                // other combination clears HostId but keeps the status.
                if (request.ResponseStatus == RENTEREN.LicenseManager.Desktop.Net.Licensing.StatusCode.Ok && this.HostId == hostId)
                {
                    // A missing or malformed token header throws here, which resets Status, HostId
                    // and the token together.
                    this.envelope = new AboutBox.HexToken(request.GetHeader(AboutBox.HeaderTokens.EnvelopeToken).Value);
                }
                else
                {
                    this.HostId = null;
                }
            }
            catch
            {
                // The readonly field can still be assigned here because this is the constructor.
                this.Status = default(RENTEREN.LicenseManager.Desktop.Net.Licensing.StatusCode);
                this.HostId = null;
                this.envelope = null;
            }
        }
        /// <summary>
        /// Gets the token returned by the License Server.
        /// </summary>
        public AboutBox.HexToken Envelope
        {
            get
            {
                return this.envelope;
            }
        }
    }
}
