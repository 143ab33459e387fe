/*
 * Activates a license offline from an answer file. ExecuteFileSelect opens a file dialog filtered
 * to *.AAI files and reads the file through the base class. It keeps the bytes and the path
 * together and resets the status. ActivateAsync sends those bytes through a
 * LoadActivateResponseOperation run by the message processor. On success it wraps the resulting
 * license for display. ActivateStatus links the two commands: file selection is disabled while
 * activation is Processing, and activation is enabled once a path is held. Dispose clears the
 * service references that ActivateAsync uses, so activation must not run after it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using AboutBox;
using App.Licensing;
using CommunityToolkit.Mvvm.Input;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Desktop.Properties;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Offline.LoadResponse;

internal sealed class LoadActivateResponseViewModel : OfflinePageViewModel, IDisposable
{
    /// <summary>
    /// Uses the WPF file-dialog filter form "description|pattern", so the dialog lists only files
    /// ending in .AAI.
    /// </summary>
    private const string ActivateFilter = "Activate Answer Information Files|*.AAI";
    private readonly AsyncRelayCommand activateCommand;
    private readonly RelayCommand fileSelectCommand;
    private IActivatedLicenseViewModel? activatedLicense;
    private ControlStatus activateStatus;
    private ILicenseService? licenseService;
    private IMessageProcessor? messageProcessor;
    private string? selectedFilePath;
    /// <summary>
    /// Holds the bytes of the last file that was read successfully. It is replaced only together
    /// with selectedFilePath.
    /// </summary>
    private byte[]? selectedResponse;

    public LoadActivateResponseViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor)
        : base(licenseService, messageProcessor, new FileDialogService())
    {
        this.licenseService = Validator.ThrowIfNull(licenseService);
        this.messageProcessor = Validator.ThrowIfNull(messageProcessor);

        this.fileSelectCommand = new RelayCommand(this.ExecuteFileSelect, this.IsFileSelectExecutable);
        this.activateCommand = new AsyncRelayCommand(this.ActivateAsync, this.IsActivateCommandExecutable);
    }

    public AsyncRelayCommand ActivateCommand => this.activateCommand;

    public IActivatedLicenseViewModel? ActivatedLicense
    {
        get => this.activatedLicense;
        set => this.SetProperty(ref this.activatedLicense, value);
    }

    public ControlStatus ActivateStatus
    {
        get => this.activateStatus;
        set
        {
            // SetProperty returns true only on a real change. Only then is file selection
            // re-evaluated, which is what disables it during Processing.
            if (this.SetProperty(ref this.activateStatus, value))
            {
                this.fileSelectCommand.NotifyCanExecuteChanged();
            }
        }
    }

    public RelayCommand FileSelectCommand => this.fileSelectCommand;

    public string? SelectedFilePath
    {
        get => this.selectedFilePath;
        set => this.SetProperty(ref this.selectedFilePath, value);
    }

    public void Dispose()
    {
        this.licenseService = null;
        this.messageProcessor = null;
    }

    private bool IsActivateCommandExecutable()
    {
        // Tests the path rather than selectedResponse. Both are assigned together in
        // ExecuteFileSelect, so a non-empty path means the bytes are loaded.
        return !string.IsNullOrEmpty(this.selectedFilePath);
    }

    private async Task ActivateAsync()
    {
        // Set before the await so the setter disables file selection for the whole activation.
        this.ActivateStatus = ControlStatus.Processing;

        using LoadActivateResponseOperation operation = new(this.licenseService!, this.selectedResponse!);
        // Passes no cancellation token. A false result marks the status Invalid and leaves any
        // earlier ActivatedLicense in place.
        bool success = await this.messageProcessor!.ProcessMessageAsync(operation, default);
        if (success)
        {
            // operation.License is read inside the using scope, before the operation is disposed.
            this.ActivatedLicense = new ActivatedLicenseViewModel(operation.License);
            this.ActivateStatus = ControlStatus.Valid;
        }
        else
        {
            this.ActivateStatus = ControlStatus.Invalid;
        }
    }

    [ExcludeFromCodeCoverage]
    private void ExecuteFileSelect()
    {
        // A null or empty result means no file was chosen, and nothing changes.
        string? file = this.ChooseFile(ActivateFilter);
        if (!string.IsNullOrEmpty(file))
        {
            byte[]? response = this.LoadFile(file!);

            // An unreadable file leaves the previous response, path and status untouched and only
            // shows an error.
            if (response is null)
            {
                _ = MessageBox.Show(Resources.InvalidInformationFile, null, MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
            else
            {
                this.selectedResponse = response;
                this.SelectedFilePath = file;
                // Clears any Valid or Invalid result left from the previously chosen file.
                this.ActivateStatus = ControlStatus.Unknown;
                // The SelectedFilePath setter does not notify this command, so it must be told
                // explicitly that its CanExecute depends on the new path.
                this.ActivateCommand.NotifyCanExecuteChanged();
            }
        }
    }

    private bool IsFileSelectExecutable()
    {
        // Blocks choosing a new file while activation is Processing.
        return this.ActivateStatus != ControlStatus.Processing;
    }
}
