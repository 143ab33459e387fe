/*
 * Pairs a host identifier with a status code, both read-only.
 */
using RENTEREN.LicenseManager.Desktop.Net.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;

namespace AboutBox {
	internal interface IHostStatus {
		HostID HostId { get; }
		StatusCode Status { get; }
	}
}
