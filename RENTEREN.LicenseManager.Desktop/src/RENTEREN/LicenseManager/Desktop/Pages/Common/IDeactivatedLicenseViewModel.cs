/*
 * License view model adding end date and expiry as display strings.
 */
using System;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common {
	internal interface IDeactivatedLicenseViewModel: ILicenseViewModel {
		String EndDate { get; }
		String Expiry { get; }
	}
}
