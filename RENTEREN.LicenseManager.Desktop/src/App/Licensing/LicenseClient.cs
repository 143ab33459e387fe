/*
 * Runs request-and-reply exchanges with the licensing backend over one IHostConnection. Each
 * public operation builds an HttpRequest, serializes it to bytes and passes it to SendRequest.
 * SendRequest writes the bytes, collects the reply through ReceiveResponse and drops any reply
 * that ValidateVersion rejects. A null reply becomes a fallback result object rather than an
 * exception. The connection field is the only state, and Dispose clears it; after that, every
 * member that uses it dereferences null.
 */
namespace App.Licensing;

using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Net;
using global::System.Threading;
using global::System.Threading.Tasks;
using global::AboutBox;
using global::App.Licensing.Results;
using global::App.Strings;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;
using Method = RENTEREN.LicenseManager.Desktop.Net.Licensing.Method;
using ParseResult = RENTEREN.LicenseManager.Desktop.Net.Parser.ParseResult;
using StatusCode = RENTEREN.LicenseManager.Desktop.Net.Licensing.StatusCode;

/// <summary>
/// Represents a client that's handling the communication with the licensing backend.
/// </summary>
internal sealed class LicenseClient : ILicenseClient, IDisposable
{
    /// <summary>
    /// The header value sent with every request.
    /// </summary>
    private static readonly HeaderValue ClientHeaderValue = new(StringTable.StringEntry447());

    /// <summary>
    /// The underlying communication client.
    /// </summary>
    private IHostConnection? _communicationClient;

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseClient"/> class.
    /// </summary>
    /// <param name="communicationClient">The underlying communication client.</param>
    public LicenseClient(IHostConnection communicationClient)
    {
        // The connection is passed through ThrowIfNull before it is stored, and the field stays
        // set until Dispose.
        _communicationClient = communicationClient.ThrowIfNull(StringTable.StringEntry400());
    }

    /// <inheritdoc />
    public void Start()
    {
        _communicationClient!.Close();
    }

    /// <inheritdoc />
    public Task<bool> PingAsync(IPAddress ipAddress, CancellationToken cancellationToken = default)
    {
        // Reachability is tested by opening a connection to the given address on a fixed port, and
        // the returned task carries the connect result.
        return _communicationClient!.ConnectAsync(ipAddress, new PortNumber(8030), cancellationToken);
    }

    /// <inheritdoc />
    public void Dispose()
    {
        _communicationClient!.Dispose();
        // Clearing the field means any later call on this instance dereferences null and throws.
        _communicationClient = null;
    }

    /// <inheritdoc />
    public async Task<ILicenseCatalog> GetCatalogAsync()
    {
        var request = GetLicenseRequest();
        var responseMessage = await SendRequest(request);

        // A missing or version-rejected reply yields an EmptyLicenseResult with empty license and
        // part lists instead of null.
        return responseMessage is { } message ? new ParsedLicenseResult(message) : new EmptyLicenseResult();
    }

    /// <inheritdoc />
    public async Task<IHostResponse> RequestActivationAsync(HostID hostId, IEnumerable<PartNumber> partNumbers)
    {
        var request = ActivateLicenseRequest(hostId, partNumbers);
        var responseMessage = await SendRequest(request);

        // A null reply from SendRequest becomes a LicenseSnapshot, so the caller receives an
        // IHostResponse in both cases.
        return responseMessage is { } message ? new ActivationResult(message, hostId) : new LicenseSnapshot();
    }

    /// <inheritdoc />
    public async Task<IHostResponse> RequestDeactivationAsync(HostID hostId, IEnumerable<PartNumber> partNumbers)
    {
        var request = DeactivateLicenseRequest(hostId, partNumbers);
        var responseMessage = await SendRequest(request);

        // Maps its result the same way as activation, and the request differs only in its path.
        return responseMessage is { } message ? new ActivationResult(message, hostId) : new LicenseSnapshot();
    }

    /// <inheritdoc />
    public async Task<IHostStatus> ProvisionDataAsync(HexToken source, byte[] data)
    {
        var request = ProvisionDataRequest(source, data);
        var responseMessage = await SendRequest(request);

        // On failure a FailedLicenseResult is returned, whose Status and HostId keep their default
        // values.
        return responseMessage is { } message ? new LicenseResult(message) : new FailedLicenseResult();
    }

    /// <inheritdoc />
    public async Task<IHostStatus> RevertProvisionDataAsync(HexToken source, byte[] data)
    {
        var request = RevertProvisionDataRequest(source, data);
        var responseMessage = await SendRequest(request);

        return responseMessage is { } message ? new LicenseResult(message) : new FailedLicenseResult();
    }

    /// <summary>
    /// Catalog requests carry only the method, the path and the client header, with no body.
    /// </summary>
    private byte[] GetLicenseRequest()
    {
        var request = new HttpRequest();

        request.SetMethod(Method.Get);
        request.SetPath(RequestPaths.GetLicensePath);
        request.AddHeader(HeaderTokens.CustomerToken, ClientHeaderValue);

        return request.Serialize();
    }

    /// <summary>
    /// All part numbers go into one header, joined by the string-table separator, and an empty
    /// sequence gives an empty header value. ParsedLicenseResult splits that header with the same
    /// separator, so both sides must use one entry.
    /// </summary>
    private byte[] ActivateLicenseRequest(HostID hostId, IEnumerable<PartNumber> partNumbers)
    {
        var request = new HttpRequest();

        request.SetMethod(Method.Put);
        request.SetPath(RequestPaths.ActivateLicensePath);
        request.AddHeader(HeaderTokens.CustomerToken, ClientHeaderValue);
        request.AddHeader(HeaderTokens.HostIdToken, new HeaderValue(hostId.Value));
        request.AddHeader(HeaderTokens.PartNumbersToken, new HeaderValue(string.Join(StringTable.StringEntry445(), partNumbers)));

        return request.Serialize();
    }

    /// <summary>
    /// Identical to ActivateLicenseRequest except for the path, so a change to the header set must
    /// be made in both.
    /// </summary>
    private byte[] DeactivateLicenseRequest(HostID hostId, IEnumerable<PartNumber> partNumbers)
    {
        var request = new HttpRequest();

        request.SetMethod(Method.Put);
        request.SetPath(RequestPaths.DeactivateLicensePath);
        request.AddHeader(HeaderTokens.CustomerToken, ClientHeaderValue);
        request.AddHeader(HeaderTokens.HostIdToken, new HeaderValue(hostId.Value));
        request.AddHeader(HeaderTokens.PartNumbersToken, new HeaderValue(string.Join(StringTable.StringEntry445(), partNumbers)));

        return request.Serialize();
    }

    /// <summary>
    /// Provisioning sends the raw bytes as the body, with the HexToken value in the envelope
    /// header.
    /// </summary>
    private byte[] ProvisionDataRequest(HexToken source, byte[] data)
    {
        var request = new HttpRequest();

        request.SetMethod(Method.Put);
        request.SetPath(RequestPaths.ProvisionDataPath);
        request.AddHeader(HeaderTokens.CustomerToken, ClientHeaderValue);
        request.AddHeader(HeaderTokens.RequestEnvelopeToken, new HeaderValue(source.Value));
        // The declared length is taken from the byte array itself, so it matches the body passed
        // to SetBody below.
        request.AddHeader(HeaderTokens.ContentLengthToken, new HeaderValue(string.Format(StringTable.StringEntry446(), data.Length)));
        // Marks the body as binary, which is distinct from the JSON content type that
        // ParsedLicenseResult requires before it reads licenses.
        request.AddHeader(HeaderTokens.ContentTypeToken, ProtocolTokens.BinaryContentToken);
        request.SetBody(data);

        return request.Serialize();
    }

    /// <summary>
    /// Same layout as ProvisionDataRequest, differing only in the request path.
    /// </summary>
    private byte[] RevertProvisionDataRequest(HexToken source, byte[] data)
    {
        var request = new HttpRequest();

        request.SetMethod(Method.Put);
        request.SetPath(RequestPaths.RevertProvisionDataPath);
        request.AddHeader(HeaderTokens.CustomerToken, ClientHeaderValue);
        request.AddHeader(HeaderTokens.RequestEnvelopeToken, new HeaderValue(source.Value));
        request.AddHeader(HeaderTokens.ContentLengthToken, new HeaderValue(string.Format(StringTable.StringEntry446(), data.Length)));
        request.AddHeader(HeaderTokens.ContentTypeToken, ProtocolTokens.BinaryContentToken);
        request.SetBody(data);

        return request.Serialize();
    }

    /// <summary>
    /// The write and the read run strictly in sequence on the shared connection, so the reply is
    /// whatever ReceiveResponse reads next.
    /// </summary>
    private async Task<IRequestMessage?> SendRequest(byte[] request)
    {
        await SendData(request);

        var responseMessage = await ReceiveResponse();

        // A reply that parsed but fails the version check is treated like no reply, so callers
        // fall back to the same default result.
        if (responseMessage is not null && !ValidateVersion(responseMessage))
        {
            responseMessage = null;
        }

        return responseMessage;
    }

    /// <summary>
    /// Checks whether or not the packet version returned
    /// from the server is compatible with the packets
    /// available in this SDK.
    /// </summary>
    /// <param name="response">The reply returned from the server.</param>
    /// <returns>A value indicating whether the version is compatible.</returns>
    private static bool ValidateVersion(IRequestMessage response)
    {
        // Example: if the version header is the prefix followed by "1.3", the remainder splits
        // into "1" and "3", both parse, and 1 >= 1 and 3 >= 0, so the reply is supported. A
        // remainder of "1" or "1.3.2" does not split into exactly two parts and is rejected.
        const int Major = 1;
        const int Minor = 0;

        // Only the major version is compared here; a reply below it is rejected without
        // reading headers.
        var supported = response.MajorVersion >= Major;

        // Only successful replies have their version header inspected; other statuses pass on the
        // MajorVersion check alone.
        if (supported && response.ResponseStatus == StatusCode.Ok)
        {
            var prefix = new HeaderValue(StringTable.StringEntry444());
            var hostVersion = response.GetHeader(HeaderTokens.VersionToken);

            if (hostVersion.Value.StartsWith(prefix.Value))
            {
                var version = hostVersion.Value.Substring(prefix.Value.Length, hostVersion.Value.Length - prefix.Value.Length);
                var versions = version.Split('.');

                // The minor check does not depend on the major value, so any non-negative minor
                // passes. A value such as "-1" parses but fails the >= 0 comparison, and
                // non-numeric text fails TryParse.
                supported = versions.Length == 2 && int.TryParse(versions[0], out var major) && int.TryParse(versions[1], out var minor) && major >= Major && minor >= Minor;
            }
            else
            {
                supported = false;
            }
        }

        return supported;
    }

    /// <summary>
    /// Reads in 8192-byte chunks, appends each chunk to rxBuffer and reparses the whole accumulated
    /// buffer into a new message, because one reply can span several reads.
    /// </summary>
    private async Task<IRequestMessage?> ReceiveResponse()
    {
        IRequestMessage? responseMessage = null;
        var rxBuffer = new List<byte>();

        while (true)
        {
            var buffer = new byte[8192];
            var receivedSize = await _communicationClient!.ReadAsync(buffer);

            // A read of zero or less ends the loop. If no chunk arrived the result is null;
            // otherwise the message from the last parse attempt is returned, even if that parse
            // was not completed.
            if (receivedSize <= 0)
            {
                break;
            }

            responseMessage = new HttpRequest();
            rxBuffer.InsertRange(rxBuffer.Count, buffer.Take(receivedSize));

            var parser = new ResponseParser();
            var result = parser.Parse(responseMessage, rxBuffer.ToArray());

            // Any ParseResult other than Completed or Invalid leaves the loop running to read more
            // data.
            if (result == ParseResult.Completed)
            {
                break;
            }

            if (result == ParseResult.Invalid)
            {
                // An invalid parse discards the message, so SendRequest reports no reply.
                responseMessage = null;

                break;
            }
        }

        return responseMessage;
    }

    /// <summary>
    /// Sends the data to the backend.
    /// </summary>
    /// <param name="data">The data to send.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    private Task SendData(byte[] data)
    {
        // The bytes go straight to the connection, since all framing is already in the serialized
        // request.
        return _communicationClient!.WriteAsync(data);
    }
}
