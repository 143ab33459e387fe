/*
 * License view model adding start date and expiry as display strings.
 */
using System;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common {
	internal interface IActivatedLicenseViewModel: ILicenseViewModel {
		String Expiry { get; }
		String StartDate { get; }
	}
}
