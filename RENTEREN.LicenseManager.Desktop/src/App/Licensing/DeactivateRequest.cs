/*
 * Asks the license service for a deactivation request for an existing license's activation ID,
 * wraps it with the inherited BuildPayload, and records a message ID and display text. Results are
 * available only after ConfirmAsync has run, and Dispose clears the service and license references
 * that it needs.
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
    internal sealed class DeactivateRequest : ActivationCodec, IMessageSource, IDisposable
    {
        private ILicense license;

        private ILicenseService licenseService;

        public DeactivateRequest(ILicenseService licenseService, ILicense license)
        {
            this.licenseService = Validator.ThrowIfNull(licenseService, StringTable.StringEntry3());
            this.license = Validator.ThrowIfNull(license, StringTable.StringEntry407());
        }

        public OperationMessages.MessageID MessageId { get; private set; }

        public string Text { get; private set; }

        /// <summary>
        /// Null until a non-null request arrives, and it is not reset when a later call fails.
        /// </summary>
        public byte[] GetRequestData { get; private set; }

        public void Dispose()
        {
            licenseService = null;
            license = null;
        }

        public async Task<bool> ConfirmAsync(CancellationToken cancellationToken = default)
        {
            byte[] request = await licenseService.CreateDeactivateRequest(license.ActivationID);
            // A null request is the only failure; a zero-length array still produces a payload.
            bool result = request != null;
            if (result)
            {
                MessageId = OperationMessages.MessageID.CreateDeactivateRequestOperationSuccess;
                GetRequestData = BuildPayload(license.ActivationID, request);
            }
            else
            {
                MessageId = OperationMessages.MessageID.CreateDeactivateRequestOperationFailed;
            }
            // The same formatting follows success and failure, filling in the license's activation
            // ID and the service host ID.
            Text = string.Format(OperationMessages.MessageTexts[MessageId], license.ActivationID.ToString(), licenseService.HostId);
            return result;
        }
    }
}
