/*
 * Page view model that reports whether the license service lists no activation IDs at all: it
 * checks both ID lists once, in its constructor, and stores the result through the base class's
 * SetProperty.
 */
using System.Linq;
using AboutBox;
using App.Strings;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate
{
    internal sealed class ActivateViewModel : PageViewModel
    {
        private readonly ILicenseService _licenseService;
        private bool _IsEmpty;

        public ActivateViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor) : base(licenseService, messageProcessor)
        {
            // The service is kept in a field so the constructor can query its activation ID lists
            // just below.
            _licenseService = Validator.ThrowIfNull(licenseService, StringTable.StringEntry3());
            // The message processor is only checked here; it is not stored in this class.
            Validator.ThrowIfNull(messageProcessor, StringTable.StringEntry4());
            // IsEmpty is true only when the service reports neither known nor installed activation
            // IDs. It is computed once, at construction.
            IsEmpty = !_licenseService.ActivatingActivationIds().Any() && !_licenseService.DeactivatingActivationIds().Any();
        }

        public bool IsEmpty
        {
            get => _IsEmpty;
            set => SetProperty(ref _IsEmpty, value, StringTable.StringEntry393());
        }
    }
}
