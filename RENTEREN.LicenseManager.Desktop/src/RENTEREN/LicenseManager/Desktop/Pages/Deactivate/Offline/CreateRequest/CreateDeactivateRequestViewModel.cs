/*
 * Builds an offline deactivation request file for one chosen activated license. The menu lists
 * available licenses, and picking one calls Handle, which stores the license and its ID. Create
 * sends a DeactivateRequest through the message processor, then passes the request data, selected
 * ID, host ID and .DRI filter to SaveFile. If the save fails and the license was not already
 * deactivating beforehand, it sends a RemoveDeactivatingOperation for that ID. The command is
 * enabled only while a license is selected and fewer than 32 IDs are deactivating.
 */
using AboutBox;
using App.Licensing;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate.Offline.CreateRequest
{
    internal sealed class CreateDeactivateRequestViewModel : OfflinePageViewModel, IHandler<ILicense>, IDisposable
    {
        private ControlStatus createStatus;
        private ILicenseService licenseService;
        private IMessageProcessor messageProcessor;
        private string selectedID;
        private ILicense selectedLicense;
        private readonly AsyncRelayCommand createCommand;
        private readonly ObservableCollection<IMenuItemViewModel> menuItems = new ObservableCollection<IMenuItemViewModel>();
        private const string activationFormat = "{0}-{1}-{2}-{3}-{4}";
        /// <summary>
        /// Once 32 activation IDs are pending deactivation, CanCreate returns false.
        /// </summary>
        private const int maxActivations = 32;
        private const string driExtensionFilter = "Deactivate Request Information Files|*.DRI";

        public CreateDeactivateRequestViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor)
            : base(licenseService, messageProcessor, new FileDialogService())
        {
            this.licenseService = Validator.ThrowIfNull(licenseService, nameof(licenseService));
            this.messageProcessor = Validator.ThrowIfNull(messageProcessor, nameof(messageProcessor));
            this.createCommand = new AsyncRelayCommand(Create, CanCreate);
            // The menu is built only once, here in the constructor.
            UpdateMenuItems();
        }

        /// <summary>
        /// Queries the license service on every read; nothing is cached.
        /// </summary>
        public int ActivatedLicensesCount
            => this.licenseService.Licenses().Count();

        public AsyncRelayCommand CreateCommand => this.createCommand;

        public ControlStatus CreateStatus
        {
            get => this.createStatus;
            set => this.SetProperty(ref this.createStatus, value, nameof(this.CreateStatus));
        }

        public ObservableCollection<IMenuItemViewModel> MenuItems => this.menuItems;

        public string SelectedID
        {
            get => this.selectedID;
            set
            {
                if (this.SetProperty(ref this.selectedID, value, nameof(this.SelectedID)))
                {
                    // Clearing the ID drops the selected license, which disables Create. Setting a
                    // non-empty ID here never sets a license; only Handle does.
                    if (string.IsNullOrEmpty(this.selectedID))
                    {
                        this.selectedLicense = null;
                    }

                    // CanCreate depends on selectedLicense, so the command must re-query after
                    // each selection change.
                    this.CreateCommand.NotifyCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Releases references only; the view model must not be used after this call.
        /// </summary>
        public void Dispose()
        {
            this.licenseService = null;
            this.messageProcessor = null;
            this.selectedLicense = null;
        }

        public void Handle(ILicense license)
        {
            this.selectedLicense = license;
            // The license is stored before the ID so that the setter's NotifyCanExecuteChanged
            // sees it. If the same ID is picked twice, SetProperty returns false and no
            // notification is raised, though the license is still replaced.
            this.SelectedID = this.selectedLicense.ActivationID.ToString();
        }

        private bool CanCreate() => this.selectedLicense != null && this.licenseService.DeactivatingActivationIds().Count() < maxActivations;

        private async Task Create()
        {
            this.CreateStatus = ControlStatus.Fetching;

            // Captured before the request is sent, so it reflects the state before this attempt.
            var alreadyDeactivating = this.licenseService.DeactivatingActivationIds().Contains(this.selectedLicense.ActivationID);
            using var request = new DeactivateRequest(this.licenseService, this.selectedLicense);
            if (await this.messageProcessor.ProcessMessageAsync(request, CancellationToken.None))
            {
                this.CreateStatus = ControlStatus.Success;

                var saved = this.SaveFile(request.GetRequestData, this.SelectedID, this.licenseService.HostId.ToString(), driExtensionFilter);
                // A license that was already deactivating before this attempt keeps that state
                // even when the save fails.
                if (saved == false && !alreadyDeactivating)
                {
                    using var removeOperation = new RemoveDeactivatingOperation(this.licenseService, this.selectedLicense.ActivationID);
                    _ = await this.messageProcessor.ProcessMessageAsync(removeOperation, CancellationToken.None);
                }
            }
            else
            {
                this.CreateStatus = ControlStatus.Fail;
            }
        }

        private void UpdateMenuItems()
        {
            this.MenuItems.Clear();
            foreach (var menuItem in LicenseMenuBuilder.BuildAvailableMenuItems(this.licenseService.Licenses(), this))
            {
                this.MenuItems.Add(menuItem);
            }

            // Raises a change for the property itself, on top of the collection's own change
            // events from Clear and Add.
            this.OnPropertyChanged(nameof(MenuItems));
        }
    }
}
