/*
 * Turns one license into the fixed display strings of a license row. Every value is read once, in
 * the constructor, and the properties have no setters, so showing a changed license needs a new
 * instance.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using JaldeMex.BrandIdentity.Common.Localization;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;
using System;
using System.Diagnostics.CodeAnalysis;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common
{
    internal sealed class ActivatedLicenseViewModel : ObservableObject, IActivatedLicenseViewModel, ILicenseViewModel
    {
        public ActivatedLicenseViewModel(ILicense license)
        {
            _ = Validator.ThrowIfNull(license, nameof(license));
            
            this.ActivationID = license.ActivationID.ToString();
            // Permanent licenses show the localized text for the key "Expiry", or the key itself
            // when the lookup returns null. Other licenses show the formatted expiry value.
            this.Expiry = license.IsPermanent ? string.Format("{0}", LocalizationManager.Instance.Localize(nameof(this.Expiry)) ?? nameof(this.Expiry)) : string.Format("{0}", license.Expiry.Value);
            this.Name = license.Name.Value;
            this.PartNumber = license.PartNumber.Value;
            this.Model = license.Model.Value;
            // The local time when the view model is built, not a value read from the license.
            this.StartDate = string.Format("{0}", DateTime.Now);
            // A version is shown only for a permanent license whose tier is not Stock; every other
            // case gets the default text.
            this.Version = license.Tier != Licensing.LicenseTier.Stock && license.IsPermanent ? string.Format("{0}", license.Version) : DefaultValues.Version;
            // Stock and Unknown both map to the not-available text; any other tier shows its enum
            // name.
            this.Tier = license.Tier == Licensing.LicenseTier.Stock || license.Tier == Licensing.LicenseTier.Unknown ? DefaultValues.NotAvailable : license.Tier.ToString();
        }

        public string ActivationID { get; }

        public string Expiry { get; }

        public string Model { get; }

        public string Name { get; }

        public string PartNumber { get; }

        public string StartDate { get; }

        public string Tier { get; }

        public string Version { get; }
    }
}
