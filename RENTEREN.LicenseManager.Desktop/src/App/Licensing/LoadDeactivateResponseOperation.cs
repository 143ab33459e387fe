using AboutBox;
using App.Strings;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace App.Licensing
{
    /// <summary>
    /// Component to deactivate activation ID configuration from license response.
    /// </summary>
    internal sealed class LoadDeactivateResponseOperation : ActivationCodec, IMessageSource, IDisposable
    {
        #region Data Members

        private ILicenseService _licenseService;
        private byte[] _data;

        #endregion

        #region Constructors And Destructor

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="licenseService">The license service to be used by this instance.</param>
        /// <param name="data">The license data to parse and load from.</param>
        public LoadDeactivateResponseOperation(ILicenseService licenseService, byte[] data)
        {
            _licenseService = Validator.ThrowIfNull(licenseService, StringTable.StringEntry2());
            _data = Validator.ThrowIfNull(data, StringTable.StringEntry435());
        }

        #endregion

        #region Operations

        /// <summary>
        /// Disposes the managed and/or unmanaged resources this instance allocated.
        /// </summary>
        public void Dispose()
        {
            _licenseService = null;
            _data = null;
        }

        /// <summary>
        /// Parses the response from license server, deactivates the activation ID with the license service.
        /// </summary>
        /// <param name="token">A cancellation token to cancel the task.</param>
        /// <returns>True: Parsed and deactivated with activation ID.</returns>
        /// <returns>False: Failed to parse or to deactivate.</returns>
        public async Task<bool> ConfirmAsync(CancellationToken token = default)
        {
            // This stays false when parsing fails, so an unparsable payload always reports
            // failure.
            var deactivated = false;
            var parsed = TryParsePayload(_data, out ActivationID id);
            if (parsed)
            {
                var data = _data
                    .Skip(ActivationIdLength)
                    .ToArray();

                // The response bytes after the ID go to LoadDeactivateResponse, and its boolean result is
                // taken as the deactivation outcome.
                deactivated = await _licenseService.LoadDeactivateResponse(id, data);
            }

            // Unlike the other operations, success here comes from a boolean, not from a returned
            // object.
            MessageId = deactivated ? OperationMessages.MessageID.LoadDeactivateResponseOperationSuccess : OperationMessages.MessageID.LoadDeactivateResponseOperationFailed;
            var aID = parsed ? id.ToString() : string.Empty;
            // The host ID is read from the service even when parsing failed, so _licenseService must not be
            // disposed before this point.
            Text = string.Format(OperationMessages.MessageTexts[MessageId], aID, _licenseService.HostId);
            return deactivated;
        }

        #endregion

        #region IMessageSource

        /// <summary>
        /// MessageID showing status.
        /// </summary>
        public OperationMessages.MessageID MessageId { get; private set; }

        /// <summary>
        /// Message showing the result of the operation.
        /// </summary>
        public string Text { get; private set; }

        #endregion
    }
}
