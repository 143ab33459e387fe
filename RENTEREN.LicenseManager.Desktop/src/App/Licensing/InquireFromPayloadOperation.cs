using AboutBox;
using App.Strings;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace App.Licensing
{
    /// <summary>
    /// Component to inquire the license information of an activation ID parsed from binary data.
    /// </summary>
    internal sealed class InquireFromPayloadOperation : ActivationCodec, IMessageSource, IDisposable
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
        /// <param name="data">The data to parse the activation ID from.</param>
        public InquireFromPayloadOperation(ILicenseService licenseService, byte[] data)
        {
            _licenseService = Validator.ThrowIfNull(licenseService, StringTable.StringEntry2());
            _data = Validator.ThrowIfNull(data, StringTable.StringEntry434());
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
        /// Parses the activation ID from the data, inquires its license information with the license service.
        /// </summary>
        /// <param name="token">A cancellation token to cancel the task.</param>
        /// <returns>True: Parsed and found license information of the activation ID.</returns>
        /// <returns>False: Failed to parse or no license information was found.</returns>
        public async Task<bool> ConfirmAsync(CancellationToken token = default)
        {
            // The activation ID is read from the first ActivationIdLength bytes. If parsing fails,
            // the service is not called.
            var parsed = TryParsePayload(_data, out ActivationID id);
            if (parsed)
            {
                // The lookup uses the parsed ID, not the raw data.
                var lic = await _licenseService.GetLicenseInfo(id);

                #region Update All Members

                LicenseInfo = lic;
            }

            // When parsing fails, LicenseInfo keeps its earlier value. On a fresh instance that
            // value is null, so the result is the failure message.
            MessageId = LicenseInfo != null ? OperationMessages.MessageID.InquireOperationSuccess : OperationMessages.MessageID.InquireOperationFailed;
            // When parsing fails, the message shows an empty ID instead of undecoded bytes.
            var aID = parsed ? id.ToString() : string.Empty;
            // The ID string fills the first placeholder of the message text.
            Text = string.Format(OperationMessages.MessageTexts[MessageId], aID);

            #endregion

            return LicenseInfo != null;
        }

        #endregion

        #region IMessageSource

        /// <summary>
        /// MessageID showing status.
        /// </summary>
        public OperationMessages.MessageID MessageId { get; private set; }

        /// <summary>
        /// The activation information.
        /// </summary>
        public ILicenseInfo LicenseInfo { get; private set; }

        /// <summary>
        /// Message showing the result of the operation.
        /// </summary>
        public string Text { get; private set; }

        #endregion
    }
}
