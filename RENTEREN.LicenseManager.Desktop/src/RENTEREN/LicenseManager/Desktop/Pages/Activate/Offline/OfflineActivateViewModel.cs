/*
 * Offline activation page view model. It null-checks both services, passes them to PageViewModel
 * and adds no behavior of its own.
 */
using System.Diagnostics.CodeAnalysis;
using AboutBox;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Offline;

[ExcludeFromCodeCoverage]
internal sealed class OfflineActivateViewModel : PageViewModel
{
    public OfflineActivateViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor)
        : base(licenseService, messageProcessor)
    {
        _ = Validator.ThrowIfNull(licenseService);
        _ = Validator.ThrowIfNull(messageProcessor);
    }
}
