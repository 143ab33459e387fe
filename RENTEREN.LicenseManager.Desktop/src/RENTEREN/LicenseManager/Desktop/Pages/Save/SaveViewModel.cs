/*
 * Backs the save page: it lists license infos sorted by name as removable rows and acts as their
 * removal handler. When a row asks to be removed, HandleAsync sets IsBusy, wraps the license in a
 * RemoveOperation and lets the message processor run it. The row is dropped from Licenses only if
 * the processor reports success. Dispose clears the list and releases the service and processor
 * references.
 */
using AboutBox;

using App.Licensing;

using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace RENTEREN.LicenseManager.Desktop.Pages.Save
{
    internal sealed class SaveViewModel : PageViewModel, IDisposable, IAsyncHandler<ILicenseStatusViewModel>
    {
        private ILicenseService? _licenseService;

        private IMessageProcessor? _messageProcessor;

        private bool _isBusy;

        public SaveViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor)
            : base(licenseService, messageProcessor)
        {
            _licenseService = Validator.ThrowIfNull(licenseService);
            _messageProcessor = Validator.ThrowIfNull(messageProcessor);

            // Each row receives this view model as its handler, so every removal comes back
            // through HandleAsync.
            Licenses = [.. from license in _licenseService.LicenseInfos()
                              orderby license.Name.Value
                              select new LicenseStatusItemViewModel(license, this)];
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public ObservableCollection<ILicenseStatusViewModel> Licenses { get; }

        public void Dispose()
        {
            Licenses.Clear();
            _licenseService = null;
            _messageProcessor = null;
        }

        public async Task HandleAsync(ILicenseStatusViewModel item)
        {
            _ = Validator.ThrowIfNull(item);

            IsBusy = true;
            using (var removeOperation = new RemoveOperation(_licenseService!, item.License))
            {
                if (await _messageProcessor!.ProcessMessageAsync(removeOperation, default))
                {
                    // Contains guards Remove, so a row that is already gone is left alone. When
                    // the processor returns false, the row stays listed.
                    _ = Licenses.Contains(item) && Licenses.Remove(item);
                }
            }
            IsBusy = false;
        }
    }
}
