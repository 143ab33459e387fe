/*
 * Activation-ID menu entry enabled only when the license has seats available, replacing the base's
 * returnable check.
 */
using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;

namespace RENTEREN.LicenseManager.ViewModels
{
    internal sealed class ActivationIDMenuItem : ActivationIDMenuItemBase
    {
        public ActivationIDMenuItem(IMenuItemViewModel context, ILicense license) : base(context, license)
        {
            this.IsEnabled = license.Available > 0;
        }
    }
}
