namespace App.Licensing
{
    using System;
    using System.Net;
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
    /// Represents Fetch HostID operation.
    /// </summary>
    internal sealed class DeviceIdFetcher : IMessageSource, IDisposable
    {
        #region Fields

        /// <summary>
        /// Represents IP address.
        /// </summary>
        private IPAddress ipAddress;

        /// <summary>
        /// Represents license client.
        /// </summary>
        private ILicenseClient licenseClient;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceIdFetcher"/> class.
        /// </summary>
        /// <param name="ipAddress">Represents IP address.</param>
        /// <param name="connection">Represents connection to the host.</param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="ipAddress"/> is null.</para>
        /// </exception>
        public DeviceIdFetcher(IPAddress ipAddress, IHostConnection connection)
        {
            this.ipAddress = ipAddress.ThrowIfNull(StringTable.StringEntry399());
            // The connection is not null-checked here, unlike the address; a null connection goes
            // straight to LicenseClient.
            this.licenseClient = new LicenseClient(connection);
        }

        #endregion

        #region Properties

        /// <summary>
        /// <para>Represents HostID.</para>
        /// </summary>
        public HostID HostId { get; private set; }

        /// <summary>
        /// Gets current operation's status.
        /// </summary>
        public MessageID MessageId { get; private set; }

        /// <summary>
        /// <para>Represents licenses.</para>
        /// </summary>
        public System.Collections.Generic.IEnumerable<ILicense> Licenses { get; private set; } = new System.Collections.Generic.List<ILicense>();

        /// <summary>
        /// Gets current operation's status text.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// <para>Represents part numbers reported by the device.</para>
        /// </summary>
        public System.Collections.Generic.IEnumerable<PartNumber> PartNumbers { get; private set; } = new System.Collections.Generic.List<PartNumber>();

        #endregion

        #region Public Methods

        /// <summary>
        /// Releases the client and the address.
        /// </summary>
        public void Dispose()
        {
            this.licenseClient = null;
            // After disposal both fields are null, so ConfirmAsync must not be called again.
            this.ipAddress = null;
        }

        /// <summary>
        /// <para>Executes the Fetch HostID Operation.</para>
        /// </summary>
        /// <param name="cancellationToken">Indicates token used for cancellation.</param>
        public async Task<bool> ConfirmAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // A failed ping skips the catalog request entirely, and HostId, Licenses and
            // PartNumbers keep their earlier values, the empty lists or null on a first call.
            bool result = await licenseClient.PingAsync(ipAddress, cancellationToken);
            if (result)
            {
                // The catalog results are copied before the status is checked, so after a non-Ok
                // response the properties may hold whatever the device returned, not a known-good
                // set.
                var catalog = await licenseClient.GetCatalogAsync();
                this.HostId = catalog.HostId;
                this.Licenses = catalog.Licenses;
                this.PartNumbers = catalog.PartNumbers;

                result = catalog.Status == StatusCode.Ok;

                if (result)
                {
                    this.MessageId = MessageID.FetchDeviceIDOperationSucess;
                    // Only the success message includes the host ID; both failure messages take
                    // just the address, because the host ID may not be valid then.
                    this.Text = string.Format(MessageTexts[MessageID.FetchDeviceIDOperationSucess], ipAddress.ToString(), HostId);
                }
                else
                {
                    this.MessageId = MessageID.FetchDeviceIDOperationFailed;
                    this.Text = string.Format(MessageTexts[MessageID.FetchDeviceIDOperationFailed], ipAddress.ToString());
                }
            }
            else
            {
                this.MessageId = MessageID.FetchDeviceIDOperationFailed;
                this.Text = string.Format(MessageTexts[MessageID.FetchDeviceIDOperationFailed], ipAddress.ToString());
            }

            return result;
        }

        #endregion
    }
}
