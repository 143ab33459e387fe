/*
 * Builds proxy activation data for a host and a set of activation IDs through the license service
 * and sends it with an IDataSender. The outcome is stored as a USB message ID and formatted text.
 * The constructor rejects any null argument. Dispose clears the service and the ID list, both of
 * which ConfirmAsync reads.
 */
using AboutBox;
using App.Strings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace App.Licensing
{
    internal sealed class UsbActivation : IMessageSource, IDisposable
    {
        private IEnumerable<ActivationID> activationIds;

        private HostID hostId;

        private ILicenseService licenseService;

        private IDataSender dataSender;

        public UsbActivation(ILicenseService licenseService, HostID hostId, IEnumerable<ActivationID> activationIds, IDataSender dataSender)
        {
            this.licenseService = Validator.ThrowIfNull(licenseService, StringTable.StringEntry3());
            this.hostId = Validator.ThrowIfNull(hostId, StringTable.StringEntry428());
            this.activationIds = Validator.ThrowIfNull(activationIds, StringTable.StringEntry429());
            this.dataSender = Validator.ThrowIfNull(dataSender, StringTable.StringEntry430());
        }

        public OperationMessages.MessageID MessageId { get; private set; }

        public string Text { get; private set; }

        public void Dispose()
        {
            licenseService = null;
            activationIds = null;
        }

        public async Task<bool> ConfirmAsync(CancellationToken cancellationToken = default)
        {
            byte[] data = await licenseService.CreateProxyActivateResponse(hostId, activationIds);
            // Null or empty data fails at once, and the sender is never called.
            bool result = data != null && data.Any();
            if (result)
            {
                // The full array length is passed, so the whole response goes out in one send, and
                // the sender's boolean reply decides success.
                result = await dataSender.SendBytesAsync(data, data.Length, default(CancellationToken));
                if (result)
                {
                    MessageId = OperationMessages.MessageID.ActivateUSBOperationSuccess;
                }
                else
                {
                    MessageId = OperationMessages.MessageID.ActivateUSBOperationFailed;
                }
            }
            else
            {
                MessageId = OperationMessages.MessageID.ActivateUSBOperationFailed;
            }
            // Each activation ID is converted to a string and joined with the separator, so two
            // IDs A and B become "A", separator, "B", followed by the host ID.
            Text = string.Format(OperationMessages.MessageTexts[MessageId], string.Join(StringTable.StringEntry483(), activationIds), hostId);
            return result;
        }
    }
}
