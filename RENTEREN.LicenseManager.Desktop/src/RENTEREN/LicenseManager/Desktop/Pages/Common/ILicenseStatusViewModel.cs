/*
 * License view model adding available and volume strings and its license info.
 */
using RENTEREN.LicenseManager.Licensing;
using System;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common {
	internal interface ILicenseStatusViewModel: ILicenseViewModel {
		String Available { get; }
		ILicenseInfo License { get; }
		String Volume { get; }
	}
}
