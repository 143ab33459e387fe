/*
 * Describes a disposable host connection that connects asynchronously to an IP address and port,
 * reads and writes byte buffers, and closes.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace AboutBox {
	internal interface IHostConnection : IDisposable {
		void Close();
		Task<bool> ConnectAsync( IPAddress address, PortNumber port, CancellationToken cancellationToken = default );
		Task<int> ReadAsync( byte[] data );
		Task WriteAsync( byte[] data );
	}
}
