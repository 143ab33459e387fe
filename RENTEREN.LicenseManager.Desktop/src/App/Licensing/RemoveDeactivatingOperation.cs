/*
 * Removes one pending deactivation ID through a license service and turns the outcome into a
 * message. ConfirmAsync makes the single service call and then sets MessageId and Text. Dispose
 * clears the service and ID fields, after which ConfirmAsync would dereference null, so
 * ConfirmAsync must run first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AboutBox;
using App.Strings;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace App.Licensing
{
    internal class RemoveDeactivatingOperation : IMessageSource, IDisposable
    {
        private ILicenseService activationManagement;
        private ActivationID receivedActivationID;

        public RemoveDeactivatingOperation(ILicenseService am, ActivationID id)
        {
            activationManagement = Validator.ThrowIfNull(am, StringTable.StringEntry3());
            receivedActivationID = Validator.ThrowIfNull(id, StringTable.StringEntry427());
        }

        /// <summary>
        /// Both properties are written only inside ConfirmAsync and hold their defaults until it
        /// completes.
        /// </summary>
        public OperationMessages.MessageID MessageId { get; private set; }
        public string Text { get; private set; }

        public void Dispose()
        {
            receivedActivationID = null;
            activationManagement = null;
        }

        public async Task<bool> ConfirmAsync(CancellationToken cancellationToken = default)
        {
            // The boolean from RemoveDeactivatingActivationId alone decides between the success and failure messages
            // and is returned unchanged.
            var response = await activationManagement.RemoveDeactivatingActivationId(receivedActivationID);
            if (response)
            {
                MessageId = OperationMessages.MessageID.RemoveDeactivatingActivationIDOperationSuccess;
            }
            else
            {
                MessageId = OperationMessages.MessageID.RemoveDeactivatingActivationIDOperationFailed;
            }
            // For either outcome, the activation ID is formatted with ToString into the template's
            // first placeholder.
            Text = string.Format(OperationMessages.MessageTexts[MessageId], receivedActivationID.ToString());
            return response;
        }
    }
}
