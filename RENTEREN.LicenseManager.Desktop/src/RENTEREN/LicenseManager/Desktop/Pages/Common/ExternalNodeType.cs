/*
 * Kinds of external node: Create, Parent, Child or Blank.
 */
namespace RENTEREN.LicenseManager.Desktop.Pages.Common {
	internal enum ExternalNodeType {
		Create,
		Parent,
		Child,
		Blank
	}
}
