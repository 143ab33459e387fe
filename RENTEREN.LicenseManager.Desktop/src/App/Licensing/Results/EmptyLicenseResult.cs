/*
 * Fallback result for when no usable reply arrives: Status and HostId keep their default values,
 * and both collections are empty.
 */
namespace App.Licensing.Results;

using global::System.Collections.Generic;
using global::AboutBox;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using StatusCode = RENTEREN.LicenseManager.Desktop.Net.Licensing.StatusCode;

/// <summary>
/// Represents a response status for a nonexisting entity.
/// </summary>
internal sealed class EmptyLicenseResult : ILicenseCatalog, IHostStatus
{
    public StatusCode Status { get; }

    public HostID? HostId { get; }

    /// <summary>
    /// Non-null empty lists let callers enumerate the results without null checks.
    /// </summary>
    public IEnumerable<ILicense> Licenses { get; } = new List<ILicense>();

    public IEnumerable<PartNumber> PartNumbers { get; } = new List<PartNumber>();
}
