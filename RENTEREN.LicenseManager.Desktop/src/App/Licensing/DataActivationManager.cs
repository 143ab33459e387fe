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
    /// Component to inquire the license information of an activation ID.
    /// </summary>
    internal sealed class InquireOperation : IMessageSource, IDisposable
    {
        #region Data Members

        /// <summary>
        /// Both fields are cleared by Dispose, so ConfirmAsync must not run after Dispose.
        /// </summary>
        private ActivationID _aID;
        private ILicenseService _lm;

        #endregion

        #region Constructors And Destructor

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="lm">The license service to be used by this instance.</param>
        /// <param name="aID">Activation ID to be inquired.</param>
        public InquireOperation(ILicenseService lm, ActivationID aID)
        {
            // Both arguments are checked here, so ConfirmAsync can rely on non-null fields until
            // Dispose.
            _lm = Validator.ThrowIfNull(lm, StringTable.StringEntry2());
            _aID = Validator.ThrowIfNull(aID, StringTable.StringEntry427());
        }

        #endregion

        #region Operations

        /// <summary>
        /// Disposes the managed and/or unmanaged resources this instance allocated.
        /// </summary>
        public void Dispose()
        {
            // Dropping the references lets the service and ID be collected while this instance is
            // still held, for example by a notifier.
            _lm = null;
            _aID = null;
        }

        /// <summary>
        /// Inquires the activation status with the license service.
        /// </summary>
        /// <param name="token">A cancellation token to cancel the task.</param>
        /// <returns>True: License information of the activation ID was found.</returns>
        /// <returns>False: No license information of the activation ID was found.</returns>
        public async Task<bool> ConfirmAsync(CancellationToken token = default)
        {
            // The token is not passed on, so a lookup that has started runs to the end even if the
            // caller cancels.
            var lic = await _lm.GetLicenseInfo(_aID);

            #region Update All Members

            // These members are set together so that MessageId, Text and LicenseInfo always
            // describe the same lookup.
            LicenseInfo = lic;
            // A null result from the service is the only failure signal; the message ID follows it
            // directly.
            MessageId = LicenseInfo != null ? OperationMessages.MessageID.InquireOperationSuccess : OperationMessages.MessageID.InquireOperationFailed;
            // The message text takes the activation ID as its first placeholder, for both success
            // and failure.
            Text = string.Format(OperationMessages.MessageTexts[MessageId], _aID.ToString());

            #endregion

            // This returns the same value that chose MessageId, so the return value and the
            // message never disagree.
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

    /// <summary>
    /// Component to inquire the license information of an activation ID parsed from binary data.
    /// </summary>
    internal sealed class InquireFromPayloadOperation : ActivationCodec, IMessageSource, IDisposable
    {
        #region Data Members

        private ILicenseService _lm;
        private byte[] _data;

        #endregion

        #region Constructors And Destructor

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="lm">The license service to be used by this instance.</param>
        /// <param name="data">The data to parse the activation ID from.</param>
        public InquireFromPayloadOperation(ILicenseService lm, byte[] data)
        {
            _lm = Validator.ThrowIfNull(lm, StringTable.StringEntry2());
            _data = Validator.ThrowIfNull(data, StringTable.StringEntry434());
        }

        #endregion

        #region Operations

        /// <summary>
        /// Disposes the managed and/or unmanaged resources this instance allocated.
        /// </summary>
        public void Dispose()
        {
            _lm = null;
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
                var lic = await _lm.GetLicenseInfo(id);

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

    /// <summary>
    /// Component to activate activation ID configuration from license response.
    /// </summary>
    internal sealed class LoadActivateResponseOperation : ActivationCodec, IMessageSource, IDisposable
    {
        #region Data Members

        private ILicenseService _lm;
        private byte[] _data;

        #endregion

        #region Constructors And Destructor

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="lm">The license service to be used by this instance.</param>
        /// <param name="data">The license data to parse and load from.</param>
        public LoadActivateResponseOperation(ILicenseService lm, byte[] data)
        {
            _lm = Validator.ThrowIfNull(lm, StringTable.StringEntry2());
            _data = Validator.ThrowIfNull(data, StringTable.StringEntry435());
        }

        #endregion

        #region Operations

        /// <summary>
        /// Disposes the managed and/or unmanaged resources this instance allocated.
        /// </summary>
        public void Dispose()
        {
            _lm = null;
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
                var lic = await _lm.ActivateLicense(id, data);

                #region Update All Members

                License = lic;
            }

            // As with inquiry, a failed parse skips activation, and the message then depends on
            // License still being unset.
            MessageId = License != null ? OperationMessages.MessageID.LoadActivateResponseOperationSuccess : OperationMessages.MessageID.LoadActivateResponseOperationFailed;
            var aID = parsed ? id.ToString() : string.Empty;
            // The activation message uses two placeholders: the activation ID first, then the host
            // ID of the license service.
            Text = string.Format(OperationMessages.MessageTexts[MessageId], aID, _lm.HostId);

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

    /// <summary>
    /// Component to deactivate activation ID configuration from license response.
    /// </summary>
    internal sealed class LoadDeactivateResponseOperation : ActivationCodec, IMessageSource, IDisposable
    {
        #region Data Members

        private ILicenseService _lm;
        private byte[] _data;

        #endregion

        #region Constructors And Destructor

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="lm">The license service to be used by this instance.</param>
        /// <param name="data">The license data to parse and load from.</param>
        public LoadDeactivateResponseOperation(ILicenseService lm, byte[] data)
        {
            _lm = Validator.ThrowIfNull(lm, StringTable.StringEntry2());
            _data = Validator.ThrowIfNull(data, StringTable.StringEntry435());
        }

        #endregion

        #region Operations

        /// <summary>
        /// Disposes the managed and/or unmanaged resources this instance allocated.
        /// </summary>
        public void Dispose()
        {
            _lm = null;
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

                // The response bytes after the ID go to ValidateLicense, and its boolean result is
                // taken as the deactivation outcome.
                deactivated = await _lm.ValidateLicense(id, data);
            }

            // Unlike the other operations, success here comes from a boolean, not from a returned
            // object.
            MessageId = deactivated ? OperationMessages.MessageID.LoadDeactivateResponseOperationSuccess : OperationMessages.MessageID.LoadDeactivateResponseOperationFailed;
            var aID = parsed ? id.ToString() : string.Empty;
            // The host ID is read from the service even when parsing failed, so _lm must not be
            // disposed before this point.
            Text = string.Format(OperationMessages.MessageTexts[MessageId], aID, _lm.HostId);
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
