/*
 * Persists a license record through the license service and records a message describing the
 * outcome. The constructor stores the service and the ILicenseInfo. ConfirmAsync calls
 * SaveLicenseInfo once and derives MessageId and Text from its result. Dispose releases both
 * references, so the object is used in order: construct, await ConfirmAsync, read the message,
 * dispose.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AboutBox;
using App.Strings;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace App.Licensing
{
    internal sealed class SaveOperation : IMessageSource, IDisposable
    {
        private ILicenseService activationManagement;
        private ILicenseInfo receivedLicenseInfo;

        public SaveOperation(ILicenseService am, ILicenseInfo licInfo)
        {
            activationManagement = Validator.ThrowIfNull(am, StringTable.StringEntry3());
            receivedLicenseInfo = Validator.ThrowIfNull(licInfo, StringTable.StringEntry407());
        }

        public OperationMessages.MessageID MessageId { get; private set; }
        public string Text { get; private set; }

        public void Dispose()
        {
            activationManagement = null;
            receivedLicenseInfo = null;
        }

        public async Task<bool> ConfirmAsync(CancellationToken cancellationToken = default)
        {
            // The boolean from SaveLicenseInfo alone decides which message is chosen and what
            // ConfirmAsync returns.
            var response = await activationManagement.SaveLicenseInfo(receivedLicenseInfo);
            if (response)
            {
                MessageId = OperationMessages.MessageID.SaveOperationSuccess;
            }
            else
            {
                MessageId = OperationMessages.MessageID.SaveOperationFailed;
            }
            // The message names the saved record by its ActivationID, read from the same
            // ILicenseInfo that was saved.
            Text = string.Format(OperationMessages.MessageTexts[MessageId], receivedLicenseInfo.ActivationID.ToString());
            return response;
        }
    }
}
