/*
 * Drives a two-step offline activation page: the user picks a file whose bytes are loaded, checks
 * those bytes through the license service, and only after a valid check sends the activation
 * request and saves the response. Both steps run through the shared message processor as
 * disposable operations built from the same loaded bytes. Two ControlStatus values gate the three
 * commands, so status changes are followed by NotifyCanExecuteChanged calls that refresh which
 * buttons are enabled.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using AboutBox;
using App.Licensing;
using App.Strings;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Desktop.Properties;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.SendRequest
{
    internal sealed class SendActivateRequestViewModel : OfflinePageViewModel, IDisposable
    {
        private const string ActivateRequestFilter = "Activate Request Information Files|*.ARI";
        private const string ActivateAnswerFilter = "Activate Answer Information Files|*.AAI";

        private ControlStatus activateStatus;
        private ControlStatus checkStatus;
        private ILicenseStatusViewModel licenseStatus;
        private ILicenseService licenseService;
        private IMessageProcessor messageProcessor;
        /// <summary>
        /// Raw bytes of the last loaded file; both the check and the activate operations are built
        /// from this array, so choosing another file changes what both of them send.
        /// </summary>
        private byte[] requestData;
        private string selectedFilePath;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly AsyncRelayCommand activateCommand;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly AsyncRelayCommand checkCommand;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly RelayCommand fileSelectCommand;

        /// <summary>
        /// The base class gets the same service and processor plus a new FileDialogService, while
        /// this class keeps its own null-checked copies that Dispose later clears.
        /// </summary>
        public SendActivateRequestViewModel(
            ILicenseService licenseService,
            IMessageProcessor messageProcessor): base(licenseService, messageProcessor, new FileDialogService())
        {
            this.licenseService = Validator.ThrowIfNull(licenseService, nameof(licenseService));
            this.messageProcessor = Validator.ThrowIfNull(messageProcessor, nameof(messageProcessor));
            fileSelectCommand = new RelayCommand(SelectFile, CanSelectFile);
            checkCommand = new AsyncRelayCommand(CheckActivateLicensesAsync, CanCheck);
            activateCommand = new AsyncRelayCommand(ActivateLicensesAsync, CanActivate);
        }

        public AsyncRelayCommand ActivateCommand => activateCommand;

        public ControlStatus ActivateStatus
        {
            get => activateStatus;
            set => SetProperty(ref activateStatus, value);
        }

        public AsyncRelayCommand CheckCommand => checkCommand;

        public ControlStatus CheckStatus
        {
            get => checkStatus;
            set => SetProperty(ref checkStatus, value);
        }

        public RelayCommand FileSelectCommand => fileSelectCommand;

        public ILicenseStatusViewModel LicenseStatus
        {
            get => licenseStatus;
            set => SetProperty(ref licenseStatus, value);
        }

        public string SelectedFilePath
        {
            get => selectedFilePath;
            set => SetProperty(ref selectedFilePath, value);
        }

        /// <summary>
        /// Only releases the service and processor references; nothing else is disposed, and the
        /// commands need both fields to be set in order to run.
        /// </summary>
        public void Dispose()
        {
            licenseService = null;
            messageProcessor = null;
        }

        /// <summary>
        /// Checking needs a selected file and is blocked while an activation is running;
        /// ActivateLicensesAsync raises CheckCommand's change notification around its Busy phase so
        /// this is re-evaluated.
        /// </summary>
        private bool CanCheck() => !string.IsNullOrEmpty(SelectedFilePath) && ActivateStatus != ControlStatus.Busy;

        /// <summary>
        /// Activation is allowed only after the current file has passed the check; for example, the
        /// Initial status set by a new file selection disables it until CheckActivateLicensesAsync
        /// sets Valid.
        /// </summary>
        private bool CanActivate() => !string.IsNullOrEmpty(SelectedFilePath) && CheckStatus == ControlStatus.Valid;

        private async Task CheckActivateLicensesAsync()
        {
            CheckStatus = ControlStatus.Busy;
            
            // Uses the bytes loaded by SelectFile, which sets SelectedFilePath only when those
            // bytes are not null.
            using (var request = new InquireFromPayloadOperation(licenseService, requestData))
            {
                bool success = await messageProcessor.ProcessMessageAsync(request, CancellationToken.None);

                if (success)
                {
                    // On success the page shows the license details read by the inquiry, and
                    // ActivateStatus returns to Initial so any earlier activation result is
                    // cleared.
                    LicenseStatus = new LicenseStatusViewModel(request.LicenseInfo);
                    CheckStatus = ControlStatus.Valid;
                    ActivateStatus = ControlStatus.Initial;
                }
                else
                {
                    // A failed check hides the license details, and the Invalid status keeps
                    // CanActivate false.
                    LicenseStatus = null;
                    CheckStatus = ControlStatus.Invalid;
                    ActivateStatus = ControlStatus.Initial;
                }
            }
            
            // CheckStatus may have moved to or from Valid, so the Activate button must re-query
            // CanActivate.
            ActivateCommand.NotifyCanExecuteChanged();
        }

        private async Task ActivateLicensesAsync()
        {
            ActivateStatus = ControlStatus.Busy;
            // Setting Busy alone does not disable Check; this notification makes the button
            // re-read CanCheck while the status is Busy.
            CheckCommand.NotifyCanExecuteChanged();
            
            using (var request = new SendActivateRequestOperation(licenseService, requestData))
            {
                bool success = await messageProcessor.ProcessMessageAsync(request, CancellationToken.None);

                if (success)
                {
                    ActivateStatus = ControlStatus.Valid;

                    // The processor's answer is written out through the inherited SaveFile,
                    // together with the operation's title, the host ID as text and a string-table
                    // entry.
                    SaveFile(request.Response, request.Title, licenseService.HostId.ToString(), StringTable.StringEntry480());
                }
                else
                {
                    ActivateStatus = ControlStatus.Invalid;
                }
            }
            
            // Re-enables Check once ActivateStatus has left Busy, whether activation succeeded or
            // failed.
            CheckCommand.NotifyCanExecuteChanged();
        }

        [ExcludeFromCodeCoverage]
        private void SelectFile()
        {
            string path = ChooseFile(StringTable.StringEntry479());
            // A null or empty path leaves the current selection, bytes and statuses untouched.
            if (!string.IsNullOrEmpty(path))
            {
                requestData = LoadFile(path);

                if (requestData != null)
                {
                    // A newly loaded file resets both steps to Initial, which disables Activate
                    // until the new bytes pass a check.
                    SelectedFilePath = path;
                    CheckStatus = ControlStatus.Initial;
                    CheckCommand.NotifyCanExecuteChanged();
                    ActivateStatus = ControlStatus.Initial;
                    ActivateCommand.NotifyCanExecuteChanged();
                }
                else
                {
                    // A file that could not be loaded produces an error box; the resource text
                    // falls back to an empty string when it is null.
                    System.Windows.MessageBox.Show(RENTEREN.LicenseManager.Desktop.Properties.Resources.InvalidInformationFile ?? "", null, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// File selection is blocked while either operation is Busy.
        /// </summary>
        private bool CanSelectFile() => CheckStatus != ControlStatus.Busy && ActivateStatus != ControlStatus.Busy;
    }

}
