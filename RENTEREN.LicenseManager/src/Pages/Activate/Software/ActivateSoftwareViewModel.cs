/*
 * View model for the activation page. It builds a menu tree from the license storage in the
 * service container, records a license picked through SelectCommand, and runs an activate
 * operation through the operation service when ActivateCommand fires. Picking a license enables
 * ActivateCommand. Activation reports Busy, then Success or Failed, and on success fills the
 * display fields and rebuilds the menu. Setting ActivationID to null forgets the selection and
 * resets result and status.
 */
using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.Operations;
using RENTEREN.LicenseManager.Services;
using RENTEREN.LicenseManager.ViewModels;
using JaldeMex.BrandIdentity.Common.Commands;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RENTEREN.LicenseManager.Pages.Activate.Software
{
    /// <summary>
    /// Header and IsEnabled are never assigned here, so they stay null and false.
    /// </summary>
    internal sealed class ActivateSoftwareViewModel : BindableBase, IMenuItemViewModel, IDisposable
    {
        #region Fields

        private bool? _activateResult;
        private ControlStatus _activateStatus;
        private string _activationID;
        private IServiceContainer _container;
        private bool _disposedValue;
        private string _name;
        private ILicense _selectedLicense;
        private string _startDate;
        private string _tier;
        private string _version;

        #endregion Fields

        #region Constructors

        public ActivateSoftwareViewModel(IServiceContainer container)
        {
            _container = container.NotNull();

            // Activation can run only while _selectedLicense is set, which OnSelect does and a
            // null ActivationID undoes.
            ActivateCommand = new RelayCommand(async (x) => await OnActivateAsync(x), (x) => _selectedLicense != null);
            SelectCommand = new RelayCommand(OnSelect);

            // This view model is passed as the context of every menu item it builds.
            foreach (var menu in _container.LicenseService.DataStorage.Licenses.ToActivateMenuItems(this))
            {
                MenuItems.Add(menu);
            }
        }

        #endregion Constructors

        #region Properties

        public ICommand ActivateCommand { get; }

        public bool? ActivateResult
        {
            get => _activateResult;
            set => SetProperty(ref _activateResult, value);
        }

        public ControlStatus ActivateStatus
        {
            get => _activateStatus;
            set => SetProperty(ref _activateStatus, value);
        }

        public string ActivationID
        {
            get => _activationID;
            set
            {
                SetProperty(ref _activationID, value);

                // Only null resets the selection, result and status, which also disables
                // ActivateCommand; any other value leaves them untouched.
                if (value == null)
                {
                    _selectedLicense = null;
                    ActivateResult = null;
                    ActivateStatus = ControlStatus.None;
                }
            }
        }

        public string Header { get; }

        public bool IsEnabled { get; }

        public ObservableCollection<IMenuItemViewModel> MenuItems { get; } = new ObservableCollection<IMenuItemViewModel>();

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public ICommand SelectCommand { get; }

        public string StartDate
        {
            get => _startDate;
            set => SetProperty(ref _startDate, value);
        }

        public string Tier
        {
            get => _tier;
            set => SetProperty(ref _tier, value);
        }

        public string Version
        {
            get => _version;
            set => SetProperty(ref _version, value);
        }

        #endregion Properties

        #region Methods

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _container = null;
                }

                _disposedValue = true;
            }
        }

        /// <summary>
        /// Clears the previous result and shows Busy before the operation runs, then records the
        /// outcome. Status is set before ActivateResult, so ActivateResult is the last property to
        /// change.
        /// </summary>
        private async Task OnActivateAsync(object parameter)
        {
            ActivateResult = null;
            ActivateStatus = ControlStatus.Busy;

            var operation = new LicenseActivateOperation(_container.LicenseService, _selectedLicense);
            var result = await _container.OperationService.ExecuteAsync(operation);

            if (result)
            {
                // The display fields come from the operation's license rather than from
                // _selectedLicense.
                var license = operation.License;
                Name = license.Name;
                Version = "V" + license.Version;
                // Only the empty string becomes "-"; a null tier is shown as null.
                Tier = license.Tier != "" ? license.Tier : "-";
                // The start date is the local clock at activation. "yyy" gives at least three year
                // digits, so 2024 prints as 2024.
                StartDate = DateTime.Now.ToString("yyy-MM-dd");

                // The menu is rebuilt from storage so it shows the licenses as they stand after
                // activation.
                MenuItems.Clear();
                foreach (var menu in _container.LicenseService.DataStorage.Licenses.ToActivateMenuItems(this))
                {
                    MenuItems.Add(menu);
                }
                ActivateStatus = ControlStatus.Success;
            }
            else
            {
                ActivateStatus = ControlStatus.Failed;
            }

            ActivateResult = result;
        }

        /// <summary>
        /// Clears the selection first, so a selection that is not an ILicense leaves nothing
        /// selected and activation disabled. In that case ActivationID and ActivateStatus keep
        /// their old values.
        /// </summary>
        private void OnSelect(object selection)
        {
            ActivateResult = null;
            _selectedLicense = null;

            if (selection is ILicense license)
            {
                _selectedLicense = license;
                // A non-null ID does not trigger the reset in the ActivationID setter.
                ActivationID = _selectedLicense.ActivationID.ToString();
                ActivateStatus = ControlStatus.None;
            }
        }

        #endregion Methods
    }
}
