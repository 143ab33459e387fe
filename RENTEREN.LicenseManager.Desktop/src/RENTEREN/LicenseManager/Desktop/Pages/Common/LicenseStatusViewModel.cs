/*
 * Read-only view model that turns one license info into display strings, all computed once in the
 * constructor. Equality and hash code delegate to the wrapped license, so two view models over
 * equal licenses count as the same item in collections.
 */
using JaldeMex.BrandIdentity.Common.Localization;

using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Localization;
using RENTEREN.LicenseManager.Licensing.Validation;

using CommunityToolkit.Mvvm.ComponentModel;

using System.Diagnostics;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common;

internal class LicenseStatusViewModel : ObservableObject, ILicenseStatusViewModel, ILicenseViewModel
{
   [DebuggerBrowsable (DebuggerBrowsableState.Never)]
   private readonly string activationId;

   [DebuggerBrowsable (DebuggerBrowsableState.Never)]
   private readonly string available;

   [DebuggerBrowsable (DebuggerBrowsableState.Never)]
   private readonly ILicenseInfo license;

   [DebuggerBrowsable (DebuggerBrowsableState.Never)]
   private readonly string model;

   [DebuggerBrowsable (DebuggerBrowsableState.Never)]
   private readonly string name;

   [DebuggerBrowsable (DebuggerBrowsableState.Never)]
   private readonly string partNumber;

   [DebuggerBrowsable (DebuggerBrowsableState.Never)]
   private readonly string tier;

   [DebuggerBrowsable (DebuggerBrowsableState.Never)]
   private readonly string version;

   [DebuggerBrowsable (DebuggerBrowsableState.Never)]
   private readonly string volume;

   public LicenseStatusViewModel (ILicenseInfo license)
   {
      this.license = Validator.ThrowIfNull (license, nameof (license));
      this.activationId = license.ActivationID.ToString();
      // Combines the available count, the total volume and the localized volume label, falling
      // back to the raw label when localization yields null.
      this.available = string.Format (Labels.LicenseManager_VolumeLabelFormat, license.Available.Value, license.Volume.Value, LocalizationManager.Instance.Localize (Labels.LicenseManager_LicenseVolume) ?? Labels.LicenseManager_LicenseVolume);
      this.name = license.Name.Value;
      this.partNumber = license.PartNumber.Value;
      this.model = license.Model.Value;
      // Only a permanent license outside the Opex tier shows a version number; every other license
      // shows the subscription label.
      this.version = license.Tier != LicenseTier.Opex && license.IsPermanent ? string.Format (Labels.LicenseManager_VersionFormat, license.Version) : Labels.LicenseManager_Subscription;
      this.volume = license.Volume.ToString();
      // Opex and Unknown tiers show the generic license label instead of the tier name.
      this.tier = license.Tier != LicenseTier.Opex && license.Tier != LicenseTier.Unknown ? license.Tier.ToString() : Labels.LicenseManager_License;
   }

   public string ActivationID => this.activationId;

   public string Available => this.available;

   public ILicenseInfo License => this.license;

   public string Model => this.model;

   public string Name => this.name;

   public string PartNumber => this.partNumber;

   public string Tier => this.tier;

   public string Version => this.version;

   public string Volume => this.volume;

   /// <summary>
   /// Only another LicenseStatusViewModel can be equal, so null or any other type gives false.
   /// </summary>
   public override bool Equals (object? obj)
   {
      var result = false;
      if (obj is LicenseStatusViewModel statusViewModel)
      {
         result = this.License.Equals (statusViewModel.License);
      }

      return result;
   }

   public override int GetHashCode () => this.License.GetHashCode();
}
