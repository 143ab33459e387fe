/*
 * Asks the license service for an activation request for one activation ID, wraps it with the
 * inherited BuildPayload, and records a message ID and display text for the outcome. The
 * constructor rejects a null service or ID. MessageId, Text and GetRequestData hold values only
 * after ConfirmAsync has run. Dispose clears both references, so ConfirmAsync must not be called
 * after it.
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
    internal sealed class ActivateRequest : ActivationCodec, IMessageSource, IDisposable
    {
        private ActivationID activationId;

        private ILicenseService licenseService;

        public ActivateRequest(ILicenseService licenseService, ActivationID activationId)
        {
            this.licenseService = Validator.ThrowIfNull(licenseService, StringTable.StringEntry3());
            this.activationId = Validator.ThrowIfNull(activationId, StringTable.StringEntry427());
        }

        public OperationMessages.MessageID MessageId { get; private set; }

        public string Text { get; private set; }

        /// <summary>
        /// Stays null until a call receives a non-null request, and a later failed call leaves the
        /// earlier payload in place.
        /// </summary>
        public byte[] GetRequestData { get; private set; }

        public void Dispose()
        {
            licenseService = null;
            activationId = null;
        }

        public async Task<bool> ConfirmAsync(CancellationToken cancellationToken = default)
        {
            byte[] request = await licenseService.CreateActivateRequest(activationId);
            // Only null counts as failure here; an empty request still builds a payload.
            if (request != null)
            {
                MessageId = OperationMessages.MessageID.CreateActivateRequestOperationSuccess;
                GetRequestData = BuildPayload(activationId, request);
            }
            else
            {
                MessageId = OperationMessages.MessageID.CreateActivateRequestOperationFailed;
            }
            // Set for both outcomes: the template chosen by MessageId gets the activation ID as
            // argument 0 and the service's host ID as argument 1.
            Text = string.Format(OperationMessages.MessageTexts[MessageId], activationId.ToString(), licenseService.HostId);
            return request != null;
        }
    }
}
