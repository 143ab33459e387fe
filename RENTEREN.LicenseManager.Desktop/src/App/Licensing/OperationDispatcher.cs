using AboutBox;
using App.Strings;
using RENTEREN.LicenseManager.Licensing.Validation;
using System.Threading;
using System.Threading.Tasks;

namespace App.Licensing
{
    /// <summary>
    /// A component to run license operations and notify their results.
    /// </summary>
    internal sealed class OperationDispatcher : IMessageProcessor
    {
        #region Data Members

        private readonly IMessageNotifier _notifier;

        #endregion

        #region Constructors And Destructor

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="notifier">A notifier to notify operation result.</param>
        public OperationDispatcher(IMessageNotifier notifier)
        {
            _notifier = Validator.ThrowIfNull(notifier, StringTable.StringEntry436());
        }

        #endregion

        #region Operations

        /// <summary>
        /// Processes an operation and notifies its result.
        /// </summary>
        /// <param name="operation">The operation to be processed.</param>
        /// <param name="token">A cancellation token to cancel the task.</param>
        /// <returns>True: Succeeded to process data.</returns>
        /// <returns>False: Failed to process data.</returns>
        /// <exception cref="T:System.ArgumentNullException">Input argument is a null reference.</exception>
        public async Task<bool> ProcessMessageAsync(IMessageSource operation, CancellationToken token = default)
        {
            // A null operation throws before any notification, so the notifier never gets a
            // message without an operation behind it.
            Validator.ThrowIfNull(operation, StringTable.StringEntry484());

            // The operation sets MessageId and Text inside ConfirmAsync, so they can only be read
            // after this await.
            var result = await operation.ConfirmAsync(token);
            // The boolean result decides which notifier method is called; the message ID itself
            // already tells success from failure.
            if (result)
            {
                _notifier.Info(operation.MessageId, operation.Text);
            }
            else
            {
                _notifier.Error(operation.MessageId, operation.Text);
            }

            // The operation's result is returned as is, whichever notifier method ran.
            return result;
        }

        #endregion
    }
}
