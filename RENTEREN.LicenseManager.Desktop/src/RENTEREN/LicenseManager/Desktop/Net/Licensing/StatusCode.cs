/*
 * Status codes with explicit numeric values; Missing, at zero, is also the default value.
 */
namespace RENTEREN.LicenseManager.Desktop.Net.Licensing {
	internal enum StatusCode {
		Missing = 0,
		Ok = 200,
		BadRequest = 400,
		NotFound = 404,
		MethodNotAllowed = 405,
		UserAgentNotSupported = 460,
		InternalServerError = 500,
		NotImplemented = 501,
		LCPVersionNotSupported = 505
	}
}
