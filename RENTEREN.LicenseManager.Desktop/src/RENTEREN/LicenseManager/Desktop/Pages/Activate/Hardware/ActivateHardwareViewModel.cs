/*
 * View model for the hardware activation page that adds no state or commands of its own. The
 * constructor passes both services to the PageViewModel base and then rejects either one if it is
 * null.
 */
using System.Diagnostics.CodeAnalysis;

using AboutBox;

using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware
{
    [ExcludeFromCodeCoverage]
    internal sealed class ActivateHardwareViewModel :
        PageViewModel
    {
        #region Constructors

        public ActivateHardwareViewModel(ILicenseService product, IMessageProcessor navigationService) :
            base(product, navigationService)
        {
            Validator.ThrowIfNull(product, nameof(product));
            Validator.ThrowIfNull(navigationService, nameof(navigationService));
        }

        #endregion Constructors
    }
}
