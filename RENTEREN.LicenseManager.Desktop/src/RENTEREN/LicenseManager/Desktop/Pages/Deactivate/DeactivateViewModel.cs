/*
 * Provides the deactivate page's view model, which exposes IsEmpty. IsEmpty is true only when the
 * license service reports no activating and no deactivating activation ids. The constructor
 * queries the service once, and IsEmpty changes afterward only through its setter.
 */
using AboutBox;

using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;

using System.Linq;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate
{
    internal sealed class DeactivateViewModel : PageViewModel
    {
        private readonly ILicenseService _licenseService;

        private bool _isEmpty;

        public DeactivateViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor)
            : base(licenseService, messageProcessor)
        {
            // The checked service is kept in a field because the constructor reads it right after
            // to set IsEmpty.
            _licenseService = Validator.ThrowIfNull(licenseService);
            _ = Validator.ThrowIfNull(messageProcessor);

            // Empty only when there are neither activation ids nor installed activation ids. The
            // value is computed once, at construction.
            IsEmpty = !_licenseService.ActivatingActivationIds().Any() && !_licenseService.DeactivatingActivationIds().Any();
        }

        public bool IsEmpty
        {
            get => _isEmpty;
            // Goes through the base class's SetProperty; nothing re-queries the service.
            set => SetProperty(ref _isEmpty, value);
        }
    }
}
