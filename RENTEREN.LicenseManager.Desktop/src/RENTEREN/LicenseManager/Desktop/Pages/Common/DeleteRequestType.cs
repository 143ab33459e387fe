/*
 * Three choices for a delete action: request, delete or cancel.
 */
namespace RENTEREN.LicenseManager.Desktop.Pages.Common {
	internal enum DeleteRequestType {
		Request,
		Delete,
		Cancel
	}
}
