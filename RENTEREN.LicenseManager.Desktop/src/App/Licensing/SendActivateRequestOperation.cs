/*
 * Forwards an activation request payload to the license service and wraps the service's answer
 * into a response payload. ActivationCodec's TryParsePayload reads the activation ID header, the
 * remaining bytes go to SendActivateRequest, and a non-null answer is passed to BuildPayload with
 * the same ID.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AboutBox;
using App.Strings;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace App.Licensing
{
    internal sealed class SendActivateRequestOperation : ActivationCodec, IMessageSource, IDisposable
    {
        private ILicenseService activationManagement;
        private byte[] receivedPayload;

        public SendActivateRequestOperation(ILicenseService am, byte[] payload)
        {
            activationManagement = Validator.ThrowIfNull(am, StringTable.StringEntry3());
            receivedPayload = Validator.ThrowIfNull(payload, StringTable.StringEntry437());
        }

        /// <summary>
        /// Title and Response are set only when the request succeeds, and after a failure they keep
        /// their previous values, which are null on a fresh instance.
        /// </summary>
        public string Title { get; private set; }
        public OperationMessages.MessageID MessageId { get; private set; }
        public string Text { get; private set; }
        public byte[] Response { get; private set; }

        public void Dispose()
        {
            activationManagement = null;
            receivedPayload = null;
        }

        public async Task<bool> ConfirmAsync(CancellationToken cancellationToken = default)
        {
            byte[] response = null;
            var receivedActivationID = default(ActivationID);
            var isParsed = TryParsePayload(receivedPayload, out receivedActivationID);
            if (isParsed)
            {
                // Everything after the first ActivationIdLength bytes is sent, so for a payload of
                // ActivationIdLength plus 300 bytes the service receives those final 300 bytes.
                var receivedPublicKeyXmlBytes = receivedPayload.Skip(ActivationIdLength).ToArray();
                var postPublicKeyPayload = await activationManagement.SendActivateRequest(receivedPublicKeyXmlBytes);
                if (postPublicKeyPayload != null)
                {
                    response = postPublicKeyPayload;
                    postPublicKeyPayload = null;
                    receivedPublicKeyXmlBytes = null;
                }
            }
            // Failure covers both an unparseable payload, where no request is sent, and a null
            // answer from the service.
            if (response != null)
            {
                MessageId = OperationMessages.MessageID.SendActivateRequestOperationSuccess;
                Title = receivedActivationID.Clone().Value;
                Response = BuildPayload(receivedActivationID, response);
            }
            else
            {
                MessageId = OperationMessages.MessageID.SendActivateRequestOperationFailed;
            }
            // When parsing failed the ID placeholder gets an empty string, and the service's
            // HostId fills the second placeholder either way.
            var formatActivationID = isParsed 
                ? receivedActivationID.ToString() 
                : string.Empty;
            Text = string.Format(OperationMessages.MessageTexts[MessageId], formatActivationID, activationManagement.HostId);
            return response != null;
        }
    }
}
