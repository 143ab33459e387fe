/*
 * Plain TCP counterpart of the TLS connection: connects with a three-second limit, then reads and
 * writes byte buffers on the client's network stream. Read and write need that stream, which
 * exists only after a successful connect.
 */
using AboutBox;
using App.Strings;
using RENTEREN.LicenseManager.Licensing.Validation;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
namespace App.Licensing
{
  [ExcludeFromCodeCoverage]
  internal sealed class TcpConnection : IHostConnection, IDisposable
  {
    private readonly TcpClient client = new TcpClient();
    private NetworkStream stream;
    private static int timeout = 3000;

    public void Close() => this.client.Close();

    public async Task<bool> ConnectAsync(IPAddress address, PortNumber port, CancellationToken cancellationToken = default (CancellationToken))
    {
      bool connected = false;
      try
      {
        Task connectTask = this.client.ConnectAsync(address, port.Value);
        Task connectTimeout = Task.Delay(TcpConnection.timeout, cancellationToken);
        // Whichever task finishes first, the result is whether the client is connected at that
        // moment. A timeout or cancelled delay therefore gives false unless the connect had
        // already completed.
        await Task.WhenAny(connectTask, connectTimeout);
        connected = this.client.Connected;
        if (connected)
          this.stream = this.client.GetStream();
      }
      catch
      {
        connected = false;
      }
      return connected;
    }

    public void Dispose()
    {
      this.client.Close();
      this.client.Dispose();
    }

    public async Task<int> ReadAsync(byte[] buffer)
    {
      Validator.ThrowIfNull<byte[]>(buffer, StringTable.StringEntry485());
      Validator.ThrowIfNull<NetworkStream>(this.stream, StringTable.StringEntry486());
      int count = -1;
      try
      {
        Task delay = Task.Delay(TcpConnection.timeout);
        Task<int> payloadReadTask = this.stream.ReadAsync(buffer, 0, buffer.Length);
        // A read that outlasts the timeout returns -1, as does any exception. Zero comes from the
        // stream itself and signals that the remote side has closed.
        if (await Task.WhenAny(payloadReadTask, delay) == payloadReadTask)
          count = payloadReadTask.Result;
      }
      catch
      {
        count = -1;
      }
      return count;
    }

    public async Task WriteAsync(byte[] buffer)
    {
      Validator.ThrowIfNull<byte[]>(buffer, StringTable.StringEntry485());
      Validator.ThrowIfNull<NetworkStream>(this.stream, StringTable.StringEntry486());
      // Unlike reads, write errors are not caught and propagate to the caller.
      await this.stream.WriteAsync(buffer, 0, buffer.Length);
      await this.stream.FlushAsync();
    }
  }
}
