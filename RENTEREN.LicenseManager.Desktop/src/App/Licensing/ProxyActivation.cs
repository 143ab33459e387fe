/*
 * Activates licenses on a remote host over a network connection. ConfirmAsync pings the IP
 * address, asks the host to accept the licenses' part numbers, has the license service build proxy
 * activation data for their activation IDs, and provisions that data using the envelope from the
 * host's reply. Each step runs only if the one before it succeeded, and any failure results in
 * false and the failed message. The constructor wraps the given connection in a LicenseClient and
 * rejects null arguments.
 */
using AboutBox;
using App.Strings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using RENTEREN.LicenseManager.Desktop.Net.Licensing;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace App.Licensing
{
    internal sealed class ProxyActivation : IMessageSource, IDisposable
    {
        private IPAddress ipAddress;

        private ILicenseClient licenseClient;

        private HostID hostId;

        /// <summary>
        /// Projected separately for part numbers, activation IDs and message text, so the sequence
        /// should yield the same items each time it is read.
        /// </summary>
        private IEnumerable<ILicenseBase> licenses;

        private ILicenseService licenseService;

        public ProxyActivation(ILicenseService licenseService, HostID hostId, IEnumerable<ILicenseBase> licenses, IPAddress ipAddress, IHostConnection connection)
        {
            this.licenseService = Validator.ThrowIfNull(licenseService, StringTable.StringEntry3());
            this.ipAddress = Validator.ThrowIfNull(ipAddress, StringTable.StringEntry399());
            this.hostId = Validator.ThrowIfNull(hostId, StringTable.StringEntry428());
            this.licenses = Validator.ThrowIfNull(licenses, StringTable.StringEntry258());
            licenseClient = new LicenseClient(Validator.ThrowIfNull(connection, StringTable.StringEntry400()));
        }

        public OperationMessages.MessageID MessageId { get; private set; }

        public string Text { get; private set; }

        public void Dispose()
        {
            licenseClient = null;
            licenseService = null;
        }

        public async Task<bool> ConfirmAsync(CancellationToken cancellationToken = default)
        {
            // If the host does not answer the ping, no request is sent and the operation fails.
            bool result = await licenseClient.PingAsync(ipAddress, cancellationToken);
            if (result)
            {
                // The reply's Envelope must be kept, because the provisioning step later sends the
                // data back inside it.
                IHostResponse response = await licenseClient.RequestActivationAsync(hostId, licenses.Select((ILicenseBase license) => license.PartNumber));
                result = response.Status == StatusCode.Ok;
                if (result)
                {
                    // Cancellation is checked once, after the host has accepted but before
                    // response data is created; a cancel at this point gives false.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        result = false;
                    }
                    else
                    {
                        byte[] data = await licenseService.CreateProxyActivateResponse(hostId, licenses.Select((ILicenseBase license) => license.ActivationID));
                        // Null or zero-length data counts as failure, and nothing is provisioned.
                        if (data != null && data.Any())
                        {
                            IHostStatus status = await licenseClient.ProvisionDataAsync(response.Envelope, data);
                            // The whole operation's result depends on the host's status for the
                            // provisioned data.
                            result = status.Status == StatusCode.Ok;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                }
            }
            if (result)
            {
                MessageId = OperationMessages.MessageID.ActivateProxyOperationSuccess;
            }
            else
            {
                MessageId = OperationMessages.MessageID.ActivateProxyOperationFailed;
            }
            // For both outcomes, every activation ID is joined with the table separator and shown
            // alongside the IP address and host ID.
            Text = string.Format(OperationMessages.MessageTexts[MessageId], string.Join(StringTable.StringEntry483(), licenses.Select((ILicenseBase license) => license.ActivationID.ToString())), ipAddress.ToString(), hostId.ToString());
            return result;
        }
    }
}
