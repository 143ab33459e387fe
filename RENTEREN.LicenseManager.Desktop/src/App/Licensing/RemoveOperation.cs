/*
 * Deletes a stored license record through the license service and reports the result as a message.
 * ConfirmAsync passes the whole ILicenseInfo to DeleteLicenseInfo, uses the returned boolean to
 * pick a success or failure message, and returns that boolean unchanged. Dispose nulls both
 * fields, so it belongs after ConfirmAsync.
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
    internal sealed class RemoveOperation : IMessageSource, IDisposable
    {
        private ILicenseService activationManagement;
        private ILicenseInfo receivedLicenseInfo;

        public RemoveOperation(ILicenseService am, ILicenseInfo licInfo)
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
            var response = await activationManagement.DeleteLicenseInfo(receivedLicenseInfo);
            if (response)
            {
                MessageId = OperationMessages.MessageID.RemoveOperationSuccess;
            }
            else
            {
                MessageId = OperationMessages.MessageID.RemoveOperationFailed;
            }
            // Only the record's ActivationID goes into the message text, and the rest of the
            // license info does not appear.
            Text = string.Format(OperationMessages.MessageTexts[MessageId], receivedLicenseInfo.ActivationID.ToString());
            return response;
        }
    }
}
