/*
 * Lets the user pick a saved license from a menu and activate it online through the message
 * processor. The menu is built from the license service's saved licenses, with this view model
 * passed in as the IHandler<ILicenseInfo>; Handle stores the chosen license and shows its
 * activation ID. ActivateAsync works on that stored license, shows the activated license and
 * rebuilds the menu from the service. Clearing the ID text drops the selection and disables
 * activation.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AboutBox;
using App.Licensing;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;
using CommunityToolkit.Mvvm.Input;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Software
{
    internal sealed class ActivateSoftwareViewModel : PageViewModel, IDisposable, IHandler<ILicenseInfo>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ObservableCollection<IMenuItemViewModel> menuItems = new ObservableCollection<IMenuItemViewModel>();
        private ILicenseService licenseService;
        private IMessageProcessor messageProcessor;
        /// <summary>
        /// License chosen through Handle; this object, not the ActivationID text, supplies the ID
        /// that ActivateAsync sends and decides CanActivate.
        /// </summary>
        private ILicenseInfo selectedLicenseInfo;
        private IActivatedLicenseViewModel activatedLicense;
        private ControlStatus activateStatus;
        private string activationId;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly AsyncRelayCommand activateCommand;

        public ActivateSoftwareViewModel(
            ILicenseService licenseService,
            IMessageProcessor messageProcessor) : base(licenseService, messageProcessor)
        {
            this.licenseService = Validator.ThrowIfNull(licenseService, nameof(licenseService));
            this.messageProcessor = Validator.ThrowIfNull(messageProcessor, nameof(messageProcessor));
            activateCommand = new AsyncRelayCommand(ActivateAsync, CanActivate);

            // Fills the menu once at construction from the licenses the service already holds.
            UpdateMenuItems();
        }

        public AsyncRelayCommand ActivateCommand => activateCommand;

        public IActivatedLicenseViewModel ActivatedLicense
        {
            get => activatedLicense;
            set => SetProperty(ref activatedLicense, value);
        }

        public ControlStatus ActivateStatus
        {
            get => activateStatus;
            set => SetProperty(ref activateStatus, value);
        }

        public string ActivationID
        {
            get => activationId;
            set
            {
                // SetProperty returns false when the value is unchanged, so nothing below runs for
                // a repeated value.
                if (SetProperty(ref activationId, value)) 
                {
                    // An emptied ID, such as a cleared text box, drops the selection so that
                    // CanActivate returns false.
                    if (string.IsNullOrEmpty(value)) 
                    {
                        selectedLicenseInfo = null;
                    }

                    ActivateCommand.NotifyCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<IMenuItemViewModel> MenuItems => menuItems;

        /// <summary>
        /// Recounted from the service on every read.
        /// </summary>
        public int SavedLicensesCount => licenseService.LicenseInfos().Count();

        public void Dispose()
        {
            // Empties the bound menu before the service references are released.
            MenuItems.Clear();

            licenseService = null;
            messageProcessor = null;
        }

        /// <summary>
        /// A null licenseInfo throws when its ActivationID is read, after the selection has already
        /// been set to null.
        /// </summary>
        public void Handle(ILicenseInfo licenseInfo)
        {
            // Set before ActivationID so that the command refresh in that setter already sees the
            // new selection.
            selectedLicenseInfo = licenseInfo;

            ActivationID = licenseInfo.ActivationID.ToString();
            // Resets the status so that a result from an earlier activation is not shown for the
            // newly chosen license.
            ActivateStatus = ControlStatus.Initial;
        }

        private async Task ActivateAsync()
        {
            ActivateStatus = ControlStatus.Busy;

            // Uses the stored license's ID rather than the text in ActivationID.
            using (var request = new ActivationOperation(licenseService, selectedLicenseInfo.ActivationID))
            {
                bool success = await messageProcessor.ProcessMessageAsync(request, CancellationToken.None);

                if (success)
                {
                    ActivatedLicense = new ActivatedLicenseViewModel(request.GetLicense);
                    ActivateStatus = ControlStatus.Valid;
                    
                    // Rebuilds the menu so that it reflects whatever the service now returns after
                    // the activation.
                    UpdateMenuItems();
                }
                else
                {
                    ActivateStatus = ControlStatus.Invalid;
                }
            }
        }

        private bool CanActivate()
        {
            return selectedLicenseInfo != null;
        }

        private void UpdateMenuItems()
        {
            // Cleared first so that the rebuild replaces the existing items instead of appending
            // to them.
            MenuItems.Clear();

            foreach (var menuItem in LicenseMenuBuilder.BuildAvailableMenuItems(licenseService.LicenseInfos(), this))
            {
                MenuItems.Add(menuItem);
            }
        }
    }
}
