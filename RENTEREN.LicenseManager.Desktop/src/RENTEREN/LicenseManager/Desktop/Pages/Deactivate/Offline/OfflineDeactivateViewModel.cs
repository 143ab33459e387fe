/*
 * Page view model that passes both services to PageViewModel and rejects null for either one; it
 * adds no state or behaviour of its own.
 */
using System.Diagnostics.CodeAnalysis;
using AboutBox;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate.Offline
{
	[ExcludeFromCodeCoverage]
	internal class OfflineDeactivateViewModel : PageViewModel
	{
		public OfflineDeactivateViewModel(ILicenseService licenseStore, IMessageProcessor licenseValidator)
			: base(licenseStore, licenseValidator)
		{
			// The base constructor runs before these checks, so it has already received the
			// arguments when a null is rejected.
			Validator.ThrowIfNull(licenseStore, "licenseStore");
			Validator.ThrowIfNull(licenseValidator, "licenseValidator");
		}
	}
}
