/*
 * Activation-ID menu entry for deactivation, enabled when the license is returnable, the same
 * value the base already assigned.
 */
using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;

namespace RENTEREN.LicenseManager.ViewModels
{
    internal sealed class DeactivationIDMenuItem : ActivationIDMenuItemBase
    {
        public DeactivationIDMenuItem(IMenuItemViewModel context, ILicense license) : base(context, license)
        {
            this.IsEnabled = license.IsReturnable;
        }
    }
}
