/*
 * Processes one message source asynchronously and cancellably, reporting success as a Boolean.
 */
using System.Threading;
using System.Threading.Tasks;

namespace AboutBox {
	internal interface IMessageProcessor {
		Task<bool> ProcessMessageAsync( IMessageSource message, CancellationToken cancellationToken = default );
	}
}
