/*
 * Availability status entry for activation, enabled only when at least one seat is available,
 * rather than when the license is returnable.
 */
using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;

namespace RENTEREN.LicenseManager.ViewModels
{
    internal sealed class ActivationLicenseStatusViewModel : LicenseStatusViewModelBase
    {
        public ActivationLicenseStatusViewModel(IMenuItemViewModel context, ILicense license) : base(context, license)
        {
            this.IsEnabled = license.Available > 0;
        }
    }
}
