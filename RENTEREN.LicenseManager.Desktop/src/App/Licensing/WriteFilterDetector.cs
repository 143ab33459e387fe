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
    /// Reports whether the write filter is active; the check itself never fails, so ConfirmAsync
    /// always returns true.
    /// </summary>
    internal sealed class WriteFilterDetector : IMessageSource, IDisposable
    {
        #region Fields

        /// <summary>
        /// Represents Write Filter detector.
        /// </summary>
        private IBusyState detector;

        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteFilterDetector"/> class.
        /// </summary>
        /// <param name="detector">Represents Write Filter detector.</param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="detector"/> is null.</para>
        /// </exception>
        public WriteFilterDetector(IBusyState detector)
        {
            this.detector = detector.ThrowIfNull(StringTable.StringEntry431());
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
        /// Releases the detector.
        /// </summary>
        public void Dispose()
        {
            this.detector = null;
        }

        /// <summary>
        /// <para>Executes the Detect Operation.</para>
        /// </summary>
        /// <param name="cancellationToken">Indicates token used for cancellation.</param>
        public Task<bool> ConfirmAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            this.MessageId = MessageID.DetectWriteFilterOperation;
            // The message argument is one of two string table entries chosen by the detector's
            // IsBusy value, so the outcome lives in the text, not in the return value.
            this.Text = string.Format(MessageTexts[this.MessageId], detector.IsBusy ? StringTable.StringEntry433() : StringTable.StringEntry432());
            // The work is synchronous, so an already completed task is returned instead of marking
            // the method async.
            return Task.FromResult(true);
        }

        #endregion
    }
}
