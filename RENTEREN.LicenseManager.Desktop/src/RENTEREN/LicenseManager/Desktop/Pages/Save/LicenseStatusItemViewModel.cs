/*
 * View model for one license row on the save page, with removal done in two steps. RequestCommand
 * sets RemoveStatus to Selected, CancelCommand resets it to None, and RemoveCommand hands the row
 * itself to the injected async handler. SaveViewModel creates these rows with itself as that
 * handler, so the actual removal and the list update happen there. RemoveStatus notifies through
 * SetProperty, letting the bound control follow each step.
 */
using AboutBox;

using CommunityToolkit.Mvvm.Input;

using JaldeMex.BrandIdentity.Controls.StatusControl;

using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;

using System.Threading.Tasks;

namespace RENTEREN.LicenseManager.Desktop.Pages.Save
{
    internal sealed class LicenseStatusItemViewModel : LicenseStatusViewModel, ILicenseRemoveStatusItemViewModel
    {
        private readonly IAsyncHandler<ILicenseStatusViewModel> _removeHandler;
        private ControlStatus _removeStatus;

        public LicenseStatusItemViewModel(ILicenseInfo licenseInfo, IAsyncHandler<ILicenseStatusViewModel> removeHandler)
            : base(licenseInfo)
        {
            _removeHandler = Validator.ThrowIfNull(removeHandler);
            CancelCommand = new RelayCommand(CancelCommandHandler);
            RemoveCommand = new AsyncRelayCommand(RemoveCommandHandlerAsync);
            RequestCommand = new RelayCommand(RequestCommandHandler);
        }

        public RelayCommand CancelCommand { get; }

        public AsyncRelayCommand RemoveCommand { get; }

        public ControlStatus RemoveStatus
        {
            get => _removeStatus;
            set => SetProperty(ref _removeStatus, value);
        }

        public RelayCommand RequestCommand { get; }

        private void CancelCommandHandler()
        {
            RemoveStatus = ControlStatus.None;
        }

        private Task RemoveCommandHandlerAsync()
        {
            // The handler's task is returned rather than awaited here, so the async command
            // observes its completion.
            return _removeHandler.HandleAsync(this);
        }

        private void RequestCommandHandler()
        {
            RemoveStatus = ControlStatus.Selected;
        }
    }
}
