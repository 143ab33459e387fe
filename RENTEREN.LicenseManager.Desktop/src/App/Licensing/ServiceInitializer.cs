namespace App.Licensing
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using AboutBox;
    using App.Strings;
    using static AboutBox.OperationMessages;
    using static RENTEREN.LicenseManager.Licensing.Validation.Validator;

    /// <summary>
    /// Represents Initialize License Service operation.
    /// </summary>
    internal sealed class ServiceInitializer : IMessageSource, IDisposable
    {
        #region Fields

        /// <summary>
        /// Represents license service.
        /// </summary>
        private ILicenseService deploymentService;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceInitializer"/> class.
        /// </summary>
        /// <param name="deploymentService">Represents license service.</param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="deploymentService"/> is null.</para>
        /// </exception>
        public ServiceInitializer(ILicenseService deploymentService)
        {
            // The license service is required; without it neither Refresh nor HostId could be
            // reached.
            this.deploymentService = deploymentService.ThrowIfNull(StringTable.StringEntry3());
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
        /// Releases the license service.
        /// </summary>
        public void Dispose()
        {
            // Only the reference is dropped; the service itself is not disposed here, so whoever
            // supplied it still owns it.
            this.deploymentService = null;
        }

        /// <summary>
        /// <para>Executes the Initialize License Service Operation.</para>
        /// </summary>
        /// <param name="cancellationToken">Indicates token used for cancellation.</param>
        public async Task<bool> ConfirmAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Refresh reports success as a bool, and that same value is returned, so the caller
            // and MessageId always agree.
            var result = await this.deploymentService.Refresh();
            if (result)
            {
                this.MessageId = MessageID.InitializeLicenseServiceOperationSuccess;
            }
            else
            {
                this.MessageId = MessageID.InitializeLicenseServiceOperationFailed;
            }

            // HostId is read after Refresh on both paths, so the message shows whatever host ID
            // the service holds after the attempt, even when it failed.
            this.Text = string.Format(MessageTexts[this.MessageId], this.deploymentService.HostId);
            return result;
        }

        #endregion
    }
}
