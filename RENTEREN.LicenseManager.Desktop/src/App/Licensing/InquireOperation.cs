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
    /// Component to inquire the license information of an activation ID.
    /// </summary>
    internal sealed class InquireOperation : IMessageSource, IDisposable
    {
        #region Data Members

        /// <summary>
        /// Both fields are cleared by Dispose, so ConfirmAsync must not run after Dispose.
        /// </summary>
        private ActivationID _aID;
        private ILicenseService _licenseService;

        #endregion

        #region Constructors And Destructor

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="licenseService">The license service to be used by this instance.</param>
        /// <param name="aID">Activation ID to be inquired.</param>
        public InquireOperation(ILicenseService licenseService, ActivationID aID)
        {
            // Both arguments are checked here, so ConfirmAsync can rely on non-null fields until
            // Dispose.
            _licenseService = Validator.ThrowIfNull(licenseService, StringTable.StringEntry2());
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
            _licenseService = null;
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
            var lic = await _licenseService.GetLicenseInfo(_aID);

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
}
