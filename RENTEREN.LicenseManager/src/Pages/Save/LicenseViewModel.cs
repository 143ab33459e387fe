/*
 * Wraps one saved license for display, precomputing its text fields and driving a delete flow
 * through DestroyStatus. A request sets Warning, cancel resets to None, and confirm runs a delete
 * operation through the container's operation service before marking the row Deleting. Equality is
 * delegated to the wrapped license, so the row can be matched against another wrapper or a raw
 * license.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using JaldeMex.BrandIdentity.Common.Commands;
using static JaldeMex.BrandIdentity.Common.Localization.LocalizationManager;
using JaldeMex.BrandIdentity.Controls.StatusControl;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.Operations;
using RENTEREN.LicenseManager.Services;
using RENTEREN.LicenseManager.ViewModels;

namespace RENTEREN.LicenseManager.Pages.Save
{
    internal sealed class LicenseViewModel : BindableBase
    {
        private IServiceContainer _container;
        private ILicense _license;
        private ControlStatus _destroyStatus;

        public LicenseViewModel(IServiceContainer container, ILicense license)
        {
            _container = container.NotNull();
            _license = license.NotNull();

            this.Name = _license.Name;
            this.ActivationID = _license.ActivationID.ToString();
            this.Version = "V" + _license.Version;
            this.Volume = $"{_license.Volume}";
            // Example: Available 3 and Volume 5 gives "3 / 5 " followed by the localized String36
            // text.
            this.Status = $"{_license.Available} / {_license.Volume} {Instance.Localize("String36")}";

            this.RequestCommand = new RelayCommand(this.OnRequest);
            this.CancelCommand = new RelayCommand(this.OnCancel);
            // The async lambda awaits the delete operation before DestroyStatus is changed.
            this.DestroyCommand = new RelayCommand(async x => await this.OnDestroy(x));
        }

        public String ActivationID { get; }
        public ICommand CancelCommand { get; }
        public ICommand DestroyCommand { get; }
        public ControlStatus DestroyStatus
        {
            get => _destroyStatus;
            set => this.SetProperty(ref _destroyStatus, value);
        }
        public String Name { get; }
        public ICommand RequestCommand { get; }
        public String Status { get; }
        public String Version { get; }
        public String Volume { get; }

        /// <summary>
        /// Checks run in order: reference identity, then wrapped-license comparison for another
        /// wrapper, then a direct comparison for a bare ILicense. The last case is what lets
        /// SaveViewModel find the row for a removed license.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            Boolean result = false;

            if (obj == this)
            {
                result = true;
            }
            else if (obj is LicenseViewModel)
            {
                result = _license.Equals((obj as LicenseViewModel)._license);
            }
            else if (obj is ILicense)
            {
                result = _license.Equals(obj);
            }
            else
            {
                result = base.Equals(obj);
            }

            return result;
        }

        public override Int32 GetHashCode() => _license.GetHashCode() ^ base.GetHashCode();

        private void OnCancel(Object parameter)
        {
            this.DestroyStatus = ControlStatus.None;
        }

        private async Task OnDestroy(Object parameter)
        {
            var operation = new LicenseDeleteOperation(_container.LicenseService, _license);
            await _container.OperationService.ExecuteAsync(operation);

            // Reached only after the awaited operation completes, so if the operation throws,
            // DestroyStatus keeps its previous value.
            this.DestroyStatus = ControlStatus.Deleting;
        }

        private void OnRequest(Object parameter)
        {
            // First step of deletion; Warning waits for either DestroyCommand or CancelCommand.
            this.DestroyStatus = ControlStatus.Warning;
        }
    }
}
