namespace App.Licensing.Results;

using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Text.Json.Nodes;
using global::AboutBox;
using global::App.Strings;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;
using StatusCode = RENTEREN.LicenseManager.Desktop.Net.Licensing.StatusCode;

/// <summary>
/// Represents a type for the full retrieval of licenses and their statuses.
/// </summary>
internal sealed class ParsedLicenseResult : LicenseResult, ILicenseCatalog, IHostStatus
{
    /// <summary>
    /// The licenses for the client who requested.
    /// </summary>
    private readonly IList<ILicense> _licenses = new List<ILicense>();

    /// <summary>
    /// The list of parts that have been activated.
    /// </summary>
    private readonly IList<PartNumber> _parts = new List<PartNumber>();

    /// <summary>
    /// Initializes a new instance of the <see cref="ParsedLicenseResult"/> class.
    /// </summary>
    /// <param name="message">The message associated with the activation.</param>
    public ParsedLicenseResult(IRequestMessage message)
        : base(message)
    {
        try
        {
            message.ThrowIfNull(StringTable.StringEntry440());

            // Licenses are read only for a successful reply whose content type marks the body as
            // JSON; anything else clears the host.
            if (Status == StatusCode.Ok && message.GetHeader(HeaderTokens.ContentTypeToken) == ProtocolTokens.JsonContentToken)
            {
                // Check if the data is serialized correctly otherwise we throw an exception and show default state
                if (JsonNode.Parse(message.Body()) is not JsonArray licenseJSonArray)
                {
                    // A body that is valid JSON but not an array gives an empty license list
                    // instead of an error.
                    licenseJSonArray = new JsonArray();
                }

                // Non-object array elements are skipped silently.
                foreach (var jsonNode in licenseJSonArray.OfType<JsonObject>())
                {
                    _licenses.Add(new LicenseInfo(jsonNode));
                }

                // Create Activated Parts List from response
                var parts = message.GetHeader(HeaderTokens.PartNumbersToken)
                    .Value.Split(new[]
                    {
                        StringTable.StringEntry445()
                    }, StringSplitOptions.None)
                    .Select(n => new PartNumber(n));

                foreach (var partNumber in parts)
                {
                    _parts.Add(partNumber);
                }
            }
            else
            {
                HostId = null;
            }
        }
        catch
        {
            // Any failure, including malformed JSON, resets to a missing status with no licenses;
            // parts already added stay in the list.
            _licenses.Clear();
            Status = StatusCode.Missing;
            HostId = null;
        }
    }

    public IEnumerable<ILicense> Licenses => _licenses;

    public IEnumerable<PartNumber> PartNumbers => _parts;
}
