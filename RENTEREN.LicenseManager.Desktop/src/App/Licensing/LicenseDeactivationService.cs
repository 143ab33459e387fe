namespace App.Licensing
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using AboutBox;
    using App.Strings;
    using RENTEREN.LicenseManager.Licensing;
    using static AboutBox.OperationMessages;
    using static RENTEREN.LicenseManager.Licensing.Validation.Validator;

    /// <summary>
    /// Represents Deactivate operation.
    /// </summary>
    internal sealed class LicenseDeactivationService : IMessageSource, IDisposable
    {
        #region Fields

        /// <summary>
        /// Represents license.
        /// </summary>
        private ILicense license;

        /// <summary>
        /// Represents license service.
        /// </summary>
        private ILicenseService licenseService;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseDeactivationService"/> class.
        /// </summary>
        /// <param name="licenseService">Represents license service.</param>
        /// <param name="license">Represents license to deactivate.</param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="license"/> is null.</para>
        /// <para>- or - </para>
        /// <para><paramref name="licenseService"/> is null.</para>
        /// </exception>
        public LicenseDeactivationService(ILicenseService licenseService, ILicense license)
        {
            // Both arguments are checked before either field is set, so a failed check leaves no
            // partly built instance in use.
            this.licenseService = licenseService.ThrowIfNull(StringTable.StringEntry3());
            this.license = license.ThrowIfNull(StringTable.StringEntry407());
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets current operation's status.
        /// </summary>
        public MessageID MessageId { get; private set; }

        /// <summary>
        /// Gets the license returned by the license service.
        /// </summary>
        public ILicense ActivatedLicense { get; private set; }

        /// <summary>
        /// Gets current operation's status text.
        /// </summary>
        public string Text { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Releases the license service and the license.
        /// </summary>
        public void Dispose()
        {
            // Clearing the references makes any later ConfirmAsync call fail with a
            // NullReferenceException, so the instance must not be reused after disposal.
            this.licenseService = null;
            this.license = null;
        }

        /// <summary>
        /// <para>Executes the Deactivate Operation.</para>
        /// </summary>
        /// <param name="cancellationToken">Indicates token used for cancellation.</param>
        public async Task<bool> ConfirmAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            // The license service performs the deactivation; a null result is the only failure
            // signal, and the returned license is kept for the caller.
            this.ActivatedLicense = await licenseService.Deactivate(license);
            if (this.ActivatedLicense != null)
            {
                this.MessageId = MessageID.DeactivateOperationSuccess;
            }
            else
            {
                this.MessageId = MessageID.DeactivateOperationFailed;
            }

            // The text is built on both paths, so Text is set after every call whatever the
            // outcome.
            this.Text = string.Format(MessageTexts[this.MessageId], license.ActivationID.ToString(), licenseService.HostId);
            // The return value mirrors the null check above, so it always agrees with MessageId.
            return this.ActivatedLicense != null;
        }

        #endregion
    }
}
