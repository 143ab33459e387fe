/*
 * Request methods a message can carry: Get or Put.
 */
namespace RENTEREN.LicenseManager.Desktop.Net.Licensing {
	internal enum Method {
		Get,
		Put
	}
}
