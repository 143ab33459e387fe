/*
 * Turns one licence into fixed display strings for a deactivation view. Every value is computed
 * once in the constructor from string-table formats and never changes afterwards.
 */
using System;
using App.Strings;
using JaldeMex.BrandIdentity.Common.Localization;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common
{
	internal sealed class DeactivateLicenseViewModel : IDeactivatedLicenseViewModel
	{
		public DeactivateLicenseViewModel(ILicense license)
		{
			Validator.ThrowIfNull(license, nameof(license));

			ActivationID = license.ActivationID.ToString();

			// Permanent licences show a formatted string-table entry instead of a date, and the
			// raw entry is used when localization returns null. Other licences format their expiry
			// value.
			Expiry = license.IsPermanent
				? string.Format(StringTable.StringEntry446(), LocalizationManager.Instance.Localize(StringTable.StringEntry123()) ?? StringTable.StringEntry123())
				: string.Format(StringTable.StringEntry477(), license.Expiry.Value);

			Name = license.Name.Value;

			PartNumber = license.PartNumber.Value;

			Model = license.Model.Value;

			// EndDate is the local time when the view model is built, not a licence field.
			EndDate = string.Format(StringTable.StringEntry477(), DateTime.Now);

			// A version number is shown only for permanent licences outside the Labs tier. All
			// others get one fixed string.
			Version = license.IsPermanent && license.Tier != LicenseTier.Labs
				? string.Format(StringTable.StringEntry478(), license.Version)
				: StringTable.StringEntry459();

			// Labs and BuiltIn share one fixed label. Any other tier shows its enum name.
			Tier = license.Tier != LicenseTier.Labs && license.Tier != LicenseTier.BuiltIn
				? license.Tier.ToString()
				: StringTable.StringEntry416();
		}

		public string ActivationID { get; }

		public string Model { get; }

		public string Name { get; }

		public string PartNumber { get; }

		public string Version { get; }

		public string EndDate { get; }

		public string Expiry { get; }

		public string Tier { get; }
	}
}
