using AboutBox;
using App.Strings;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace App.Licensing
{
    /// <summary>
    /// Component to activate activation ID configuration from license response.
    /// </summary>
    internal sealed class LoadActivateResponseOperation : ActivationCodec, IMessageSource, IDisposable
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
        public LoadActivateResponseOperation(ILicenseService licenseService, byte[] data)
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
        /// Parses the response from license server, activates the activation ID with the license service.
        /// </summary>
        /// <param name="token">A cancellation token to cancel the task.</param>
        /// <returns>True: Parsed and activated with activation ID.</returns>
        /// <returns>False: Failed to parse or to activate.</returns>
        public async Task<bool> ConfirmAsync(CancellationToken token = default)
        {
            // The payload is the activation ID followed by the server response. For example, 30
            // bytes give a 23-byte ID and a 7-byte response.
            var parsed = TryParsePayload(_data, out ActivationID id);
            if (parsed)
            {
                // Only the bytes after the ID go to the service. A payload of exactly 23 bytes
                // passes an empty array.
                var data = _data
                    .Skip(ActivationIdLength)
                    .ToArray();

                // A null license means that activation failed.
                var lic = await _licenseService.LoadActivateResponse(id, data);

                #region Update All Members

                License = lic;
            }

            // As with inquiry, a failed parse skips activation, and the message then depends on
            // License still being unset.
            MessageId = License != null ? OperationMessages.MessageID.LoadActivateResponseOperationSuccess : OperationMessages.MessageID.LoadActivateResponseOperationFailed;
            var aID = parsed ? id.ToString() : string.Empty;
            // The activation message uses two placeholders: the activation ID first, then the host
            // ID of the license service.
            Text = string.Format(OperationMessages.MessageTexts[MessageId], aID, _licenseService.HostId);

            #endregion

            return License != null;
        }

        #endregion

        #region IMessageSource

        /// <summary>
        /// MessageID showing status.
        /// </summary>
        public OperationMessages.MessageID MessageId { get; private set; }

        /// <summary>
        /// The activated license.
        /// </summary>
        public ILicense License { get; private set; }

        /// <summary>
        /// Message showing the result of the operation.
        /// </summary>
        public string Text { get; private set; }

        #endregion
    }
}
