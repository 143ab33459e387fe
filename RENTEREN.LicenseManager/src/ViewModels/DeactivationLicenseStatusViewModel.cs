/*
 * Availability status entry for deactivation, enabled when the license is returnable, the same
 * rule the base constructor applies.
 */
using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;

namespace RENTEREN.LicenseManager.ViewModels
{
    internal sealed class DeactivationLicenseStatusViewModel : LicenseStatusViewModelBase
    {
        public DeactivationLicenseStatusViewModel(IMenuItemViewModel context, ILicense license) : base(context, license)
        {
            this.IsEnabled = license.IsReturnable;
        }
    }
}
