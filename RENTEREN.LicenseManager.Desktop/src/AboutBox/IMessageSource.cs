/*
 * A message with an ID and text that can be confirmed asynchronously, with optional cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace AboutBox {
	internal interface IMessageSource {
		OperationMessages.MessageID MessageId { get; }
		string Text { get; }
		Task<bool> ConfirmAsync( CancellationToken cancellationToken = default );
	}
}
