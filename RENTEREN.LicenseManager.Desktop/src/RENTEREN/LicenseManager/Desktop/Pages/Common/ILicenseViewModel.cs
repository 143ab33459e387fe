/*
 * Read-only display strings common to every license view model, including activation ID and part
 * number.
 */
using System;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common {
	internal interface ILicenseViewModel {
		String ActivationID { get; }
		String Model { get; }
		String Name { get; }
		String PartNumber { get; }
		String Tier { get; }
		String Version { get; }
	}
}
