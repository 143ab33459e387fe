/*
 * Takes a byte buffer with a count and an optional cancellation token, returning a Boolean task.
 */
using System.Threading;
using System.Threading.Tasks;

namespace AboutBox {
	internal interface IDataSender {
		Task<bool> SendBytesAsync( byte[] data, int count, CancellationToken cancellationToken = default );
	}
}
