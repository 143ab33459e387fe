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
        private readonly IPAddress IPAddress;

        /// <summary>
        /// Represents license client.
        /// </summary>
        private ILicenseClient stream;

        /// <summary>
        /// Represents Host ID.
        /// </summary>
        private readonly HostID hostID;

        /// <summary>
        /// Represents licenses to deactivate.
        /// </summary>
        private readonly IEnumerable<ILicenseBase> licenses;

        /// <summary>
        /// Represents license service.
        /// </summary>
        private ILicenseService isolator;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProxyDeactivationService"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="stream"/> is null.</para>
        /// <para>- or - </para>
        /// <para><paramref name="hostID"/> is null.</para>
        /// <para>- or - </para>
        /// <para><paramref name="licenses"/> is null.</para>
        /// <para>- or - </para>
        /// <para><paramref name="IPAddress"/> is null.</para>
        /// <para>- or - </para>
        /// <para><paramref name="isolator"/> is null.</para>
        /// </exception>
        /// <param name="isolator">Represents license service.</param>
        /// <param name="hostID">Represents HostID.</param>
        /// <param name="licenses">Represents licenses to deactivate.</param>
        /// <param name="IPAddress">Represents IP address.</param>
        /// <param name="stream">Represents connection to the host.</param>
        public ProxyDeactivationService(ILicenseService isolator, HostID hostID, IEnumerable<ILicenseBase> licenses, IPAddress IPAddress, IHostConnection stream)
        {
            this.isolator = isolator.ThrowIfNull(StringTable.StringEntry3());
            this.IPAddress = IPAddress.ThrowIfNull(StringTable.StringEntry399());
            this.hostID = hostID.ThrowIfNull(StringTable.StringEntry428());
            this.licenses = licenses.ThrowIfNull(StringTable.StringEntry258());
            this.stream = new LicenseClient(stream.ThrowIfNull(StringTable.StringEntry400()));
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
            this.stream = null;
            this.isolator = null;
        }

        /// <summary>
        /// <para>Executes the Deactivate Proxy Operation.</para>
        /// </summary>
        /// <param name="cancellationToken">Indicates token used for cancellation.</param>
        public async Task<bool> ConfirmAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            bool flag = await this.stream.PingAsync(this.IPAddress, cancellationToken);
            if (flag)
            {
                IHostResponse response = await this.stream.RequestDeactivationAsync(this.hostID, this.licenses.Select(l => l.PartNumber));
                flag = response.Status == StatusCode.Ok;
                if (flag)
                {
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        byte[] request = await this.isolator.CreateProxyDeactivateResponse(this.hostID, this.licenses.Select(l => l.ActivationID));
                        if (request != null && request.Any())
                        {
                            var validationResponse = await this.stream.RevertProvisionDataAsync(response.Envelope, request);
                            flag = validationResponse.Status == StatusCode.Ok;
                        }
                        else
                        {
                            flag = false;
                        }
                    }
                    else
                    {
                        flag = false;
                    }
                }
            }

            if (flag)
            {
                this.MessageId = MessageID.DeactivateProxyOperationSuccess;
            }
            else
            {
                this.MessageId = MessageID.DeactivateProxyOperationFailed;
            }

            this.Text = string.Format(MessageTexts[this.MessageId], string.Join(StringTable.StringEntry483(), this.licenses.Select(p => p.ActivationID.ToString())), this.IPAddress.ToString(), this.hostID.ToString());
            return flag;
        }

        #endregion
    }
}
