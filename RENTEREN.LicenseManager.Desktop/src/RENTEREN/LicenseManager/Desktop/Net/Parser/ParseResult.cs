/*
 * Parse outcome; Invalid, the first member at zero, is the default value.
 */
namespace RENTEREN.LicenseManager.Desktop.Net.Parser {
	internal enum ParseResult {
		Invalid,
		Incompleted,
		Completed
	}
}
