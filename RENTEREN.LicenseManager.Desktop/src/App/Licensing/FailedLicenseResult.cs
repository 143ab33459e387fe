namespace App.Licensing;

using global::AboutBox;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using StatusCode = RENTEREN.LicenseManager.Desktop.Net.Licensing.StatusCode;

/// <summary>
/// Represents the status for a request that got no valid
/// response from the backend.
/// </summary>
internal sealed class FailedLicenseResult : IHostStatus
{
    /// <summary>
    /// Never assigned, so this always holds the default status value.
    /// </summary>
    public StatusCode Status { get; }

    public HostID? HostId { get; }
}
