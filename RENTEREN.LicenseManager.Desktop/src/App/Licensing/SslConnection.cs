/*
 * Opens a TLS connection to a host over TCP, presents a freshly generated self-signed client
 * certificate, and reads and writes raw byte buffers over it. ConnectAsync must succeed before
 * ReadAsync or WriteAsync, because they need the stream it creates. The connect and each read
 * share a three-second limit.
 */
using AboutBox;
using App.Strings;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using RENTEREN.LicenseManager.Licensing.Validation;
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
namespace App.Licensing
{
  internal sealed class SslConnection : IHostConnection, IDisposable
  {
    private readonly TcpClient client = new TcpClient();
    private SslStream stream;
    /// <summary>
    /// Milliseconds allowed for the TCP connect and for each read, shared by all instances.
    /// </summary>
    private static int timeout = 3000;

    public void Close() => this.client.Close();

    public async Task<bool> ConnectAsync(IPAddress address, PortNumber port, CancellationToken cancellationToken = default (CancellationToken))
    {
      bool connected = false;
      try
      {
        Task connectTask = this.client.ConnectAsync(address, port.Value);
        Task connectTimeout = Task.Delay(SslConnection.timeout, cancellationToken);
        // The connect counts only if it finished before the delay and the client reports
        // connected. A refused connect, a timeout or a cancelled delay returns false.
        if (await Task.WhenAny(connectTask, connectTimeout) == connectTask && this.client.Connected)
        {
          this.stream = new SslStream(this.client.GetStream(), false, new RemoteCertificateValidationCallback(SslConnection.ValidateServerCertificate));
          // AuthenticateAsClient blocks, so it runs on a pool thread. Handshake failure or
          // cancellation throws, and the catch below turns that into false.
          await Task.Run(new Action(this.Authenticate), cancellationToken);
          connected = true;
        }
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

    private static X509Certificate2 CreateClientCertificate()
    {
      // Each call creates a new 3072-bit RSA key pair and certificate, so every authentication
      // presents a different client identity.
      AsymmetricCipherKeyPair keyPair = CreateKeyPair(3072);
      return CertificateExtensions.ExportPkcs12(CertificateExtensions.CreateCertificate(keyPair), keyPair.Private);
    }

    private static AsymmetricCipherKeyPair CreateKeyPair(int keySize)
    {
      // The .NET RSA key is converted to a BouncyCastle pair before the RSA object is disposed.
      using (RSA rsa = RSA.Create(keySize))
        return DotNetUtilities.GetKeyPair(rsa);
    }

    private static bool ValidateServerCertificate(
      object sender,
      X509Certificate certificate,
      X509Chain chain,
      SslPolicyErrors sslPolicyErrors)
    {
      bool flag = false;
      X509Certificate2 x509Certificate2 = certificate as X509Certificate2;
      if (x509Certificate2 != (X509Certificate2) null)
      {
        DateTime utcNow = DateTime.UtcNow;
        DateTime dateTime1 = x509Certificate2.NotBefore.ToUniversalTime();
        DateTime dateTime2 = x509Certificate2.NotAfter.ToUniversalTime();
        // Accepts only an X509Certificate2 whose validity window, compared in UTC, contains the
        // current time. A name mismatch or a missing certificate rejects it.
        flag = (sslPolicyErrors == SslPolicyErrors.None || sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors) && dateTime1 <= utcNow && utcNow <= dateTime2;
      }
      return flag;
    }

    private void Authenticate()
    {
      this.stream.AuthenticateAsClient(StringTable.StringEntry438(), new X509CertificateCollection()
      {
        SslConnection.CreateClientCertificate()
      }, false);
    }

    public async Task<int> ReadAsync(byte[] buffer)
    {
      Validator.ThrowIfNull<byte[]>(buffer, StringTable.StringEntry485());
      Validator.ThrowIfNull<SslStream>(this.stream, StringTable.StringEntry486());
      int count = -1;
      try
      {
        Task delay = Task.Delay(SslConnection.timeout);
        Task<int> payloadReadTask = this.stream.ReadAsync(buffer, 0, buffer.Length);
        // Returns the byte count if the read finishes within the timeout and -1 otherwise; any
        // exception also yields -1.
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
      Validator.ThrowIfNull<SslStream>(this.stream, StringTable.StringEntry486());
      await this.stream.WriteAsync(buffer, 0, buffer.Length);
      await this.stream.FlushAsync();
    }
  }
}
