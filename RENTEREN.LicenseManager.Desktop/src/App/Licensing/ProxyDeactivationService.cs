namespace App.Licensing
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using AboutBox;
    using App.Strings;
    using RENTEREN.LicenseManager.Desktop.Net.Licensing;
    using RENTEREN.LicenseManager.Licensing;
    using RENTEREN.LicenseManager.Licensing.DataTypes;
    using static AboutBox.OperationMessages;
    using static RENTEREN.LicenseManager.Licensing.Validation.Validator;

    /// <summary>
    /// Represents Deactivate Proxy operation.
    /// </summary>
    internal sealed class ProxyDeactivationService : IMessageSource, IDisposable
    {
        #region Fields

        /// <summary>
        /// Represents IP address.
        /// </summary>
        private readonly IPAddress ipAddress;

        /// <summary>
        /// Represents license client.
        /// </summary>
        private ILicenseClient licenseClient;

        /// <summary>
        /// Represents Host ID.
        /// </summary>
        private readonly HostID hostId;

        /// <summary>
        /// Represents licenses to deactivate.
        /// </summary>
        private readonly IEnumerable<ILicenseBase> licenses;

        /// <summary>
        /// Represents license service.
        /// </summary>
        private ILicenseService licenseService;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProxyDeactivationService"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="connection"/> is null.</para>
        /// <para>- or - </para>
        /// <para><paramref name="hostId"/> is null.</para>
        /// <para>- or - </para>
        /// <para><paramref name="licenses"/> is null.</para>
        /// <para>- or - </para>
        /// <para><paramref name="ipAddress"/> is null.</para>
        /// <para>- or - </para>
        /// <para><paramref name="licenseService"/> is null.</para>
        /// </exception>
        /// <param name="licenseService">Represents license service.</param>
        /// <param name="hostId">Represents HostID.</param>
        /// <param name="licenses">Represents licenses to deactivate.</param>
        /// <param name="ipAddress">Represents IP address.</param>
        /// <param name="connection">Represents connection to the host.</param>
        public ProxyDeactivationService(ILicenseService licenseService, HostID hostId, IEnumerable<ILicenseBase> licenses, IPAddress ipAddress, IHostConnection connection)
        {
            this.licenseService = licenseService.ThrowIfNull(StringTable.StringEntry3());
            this.ipAddress = ipAddress.ThrowIfNull(StringTable.StringEntry399());
            this.hostId = hostId.ThrowIfNull(StringTable.StringEntry428());
            this.licenses = licenses.ThrowIfNull(StringTable.StringEntry258());
            this.licenseClient = new LicenseClient(connection.ThrowIfNull(StringTable.StringEntry400()));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets current operation's status.
        /// </summary>
        public MessageID MessageId { get; private set; }

        /// <summary>
        /// Gets current operation's status text.
        /// </summary>
        public string Text { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Releases the client and the license service.
        /// </summary>
        public void Dispose()
        {
            this.licenseClient = null;
            this.licenseService = null;
        }

        /// <summary>
        /// <para>Executes the Deactivate Proxy Operation.</para>
        /// </summary>
        /// <param name="cancellationToken">Indicates token used for cancellation.</param>
        public async Task<bool> ConfirmAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            bool result = await this.licenseClient.PingAsync(this.ipAddress, cancellationToken);
            if (result)
            {
                IHostResponse response = await this.licenseClient.RequestDeactivationAsync(this.hostId, this.licenses.Select(l => l.PartNumber));
                result = response.Status == StatusCode.Ok;
                if (result)
                {
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        byte[] request = await this.licenseService.CreateProxyDeactivateResponse(this.hostId, this.licenses.Select(l => l.ActivationID));
                        if (request != null && request.Any())
                        {
                            var validationResponse = await this.licenseClient.RevertProvisionDataAsync(response.Envelope, request);
                            result = validationResponse.Status == StatusCode.Ok;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }

            if (result)
            {
                this.MessageId = MessageID.DeactivateProxyOperationSuccess;
            }
            else
            {
                this.MessageId = MessageID.DeactivateProxyOperationFailed;
            }

            this.Text = string.Format(MessageTexts[this.MessageId], string.Join(StringTable.StringEntry483(), this.licenses.Select(p => p.ActivationID.ToString())), this.ipAddress.ToString(), this.hostId.ToString());
            return result;
        }

        #endregion
    }
}
