/*
 * Drives offline deactivation from a request file: the user picks a file, checks it, then sends
 * the deactivation and saves the answer. OpenFile loads the chosen file into a byte buffer that
 * Check and Deactivate both use, and it resets both statuses. Check runs an inquiry on that buffer
 * through the message processor, and only a successful check (CheckStatus Ok) enables Deactivate.
 * Deactivate sends the same buffer and, on success, writes the response out through SaveFile. Each
 * command's can-execute depends on the other operation's status, so the status setters and both
 * operations raise NotifyCanExecuteChanged to keep the buttons in step.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using AboutBox;
using App.Licensing;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Win32;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Desktop.Properties;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate.SendRequest;

internal sealed class SendDeactivateRequestViewModel : OfflinePageViewModel, IDisposable
{
    private ControlStatus _checkStatus;

    private ControlStatus _deactivateStatus;

    private ILicenseStatusViewModel? _licenseStatus;

    private ILicenseService? _licenseService;

    private IMessageProcessor? _messageProcessor;

    private readonly AsyncRelayCommand _checkCommand;

    private readonly AsyncRelayCommand _deactivateCommand;

    private readonly RelayCommand _selectCommand;

    private const string s_requestFileFilter = "Deactivate Request Information Files|*.DRI";

    private const string s_answerFileFilter = "Deactivate Answer Information Files|*.DAI";

    /// <summary>
    /// Raw bytes of the last request file that loaded successfully. Check and Deactivate both send
    /// this buffer, so a new selection replaces what both of them operate on.
    /// </summary>
    private byte[]? _licenseInformationBuffer;

    private string? _selectedFilePath;

    public SendDeactivateRequestViewModel( ILicenseService licenseService, IMessageProcessor messageProcessor )
        : base( licenseService, messageProcessor, new FileDialogService() )
    {
        _licenseService = licenseService.ThrowIfNull( nameof( licenseService ) );
        _messageProcessor = messageProcessor.ThrowIfNull( nameof( messageProcessor ) );
        // File selection is blocked while either operation is Busy, so the buffer cannot be
        // swapped during a running operation. Both status setters re-raise this condition.
        _selectCommand = new RelayCommand( OpenFile, () => CheckStatus != ControlStatus.Busy && DeactivateStatus != ControlStatus.Busy );
        _checkCommand = new AsyncRelayCommand( Check, CanExecuteCheck );
        _deactivateCommand = new AsyncRelayCommand( Deactivate, CanExecuteDeactivate );
    }

    public AsyncRelayCommand CheckCommand => _checkCommand;

    public ControlStatus CheckStatus
    {
        get => _checkStatus;
        set
        {
            // SetProperty returns true only when the value actually changes, so the select command
            // is re-evaluated only on a real change.
            if( SetProperty( ref _checkStatus, value ) )
                _selectCommand.NotifyCanExecuteChanged();
        }
    }

    public AsyncRelayCommand DeactivateCommand => _deactivateCommand;

    public ControlStatus DeactivateStatus
    {
        get => _deactivateStatus;
        set
        {
            if( SetProperty( ref _deactivateStatus, value ) )
                _selectCommand.NotifyCanExecuteChanged();
        }
    }

    public RelayCommand FileSelectCommand => _selectCommand;

    public ILicenseStatusViewModel? LicenseStatus
    {
        get => _licenseStatus;
        set => SetProperty( ref _licenseStatus, value );
    }

    public string? SelectedFilePath
    {
        get => _selectedFilePath;
        set => SetProperty( ref _selectedFilePath, value );
    }

    public void Dispose()
    {
        _licenseService = null!;
        _messageProcessor = null;
    }

    /// <summary>
    /// Deactivation needs a selected file and a passed check. For example, after a failed check
    /// (Error) the command stays disabled until a file is chosen and checked successfully.
    /// </summary>
    private bool CanExecuteDeactivate() => !string.IsNullOrEmpty( SelectedFilePath ) && CheckStatus == ControlStatus.Ok;

    /// <summary>
    /// Checking becomes available again once a deactivation has finished, whether it succeeded or
    /// failed, but not while it is Busy.
    /// </summary>
    private bool CanExecuteCheck() => !string.IsNullOrEmpty( SelectedFilePath ) && DeactivateStatus != ControlStatus.Busy;

    private async Task Check()
    {
        CheckStatus = ControlStatus.Busy;
        // Busy disables deactivation until the check has ended.
        DeactivateCommand.NotifyCanExecuteChanged();

        // The operation is disposed when the method ends, after its LicenseInfo has been read.
        using var operation = new InquireFromPayloadOperation( _licenseService!, _licenseInformationBuffer );
        var checkResult = await _messageProcessor!.ProcessMessageAsync( operation, default );

        if( checkResult )
        {
            LicenseStatus = new LicenseStatusViewModel( operation.LicenseInfo );
            CheckStatus = ControlStatus.Ok;
            // A new check result clears the outcome of any earlier deactivation.
            DeactivateStatus = ControlStatus.None;
        }
        else
        {
            // Clearing LicenseStatus removes the details shown from a previous successful check.
            LicenseStatus = null;
            CheckStatus = ControlStatus.Error;
            DeactivateStatus = ControlStatus.None;
        }

        DeactivateCommand.NotifyCanExecuteChanged();
    }

    private async Task Deactivate()
    {
        DeactivateStatus = ControlStatus.Busy;
        // Check is disabled while this status is Busy. The notification at the end of the method
        // re-enables it.
        CheckCommand.NotifyCanExecuteChanged();

        using var operation = new SendDeactivateRequestOperation( _licenseService!, _licenseInformationBuffer );
        var result = await _messageProcessor!.ProcessMessageAsync( operation, default );

        if( result )
        {
            DeactivateStatus = ControlStatus.Ok;

            // Only a successful send writes the response out. The operation's title, the service's
            // host id as text and a resource string are passed to the base SaveFile.
            SaveFile( operation.Response, operation.Title, _licenseService!.HostId.ToString(), Resources.SaveDeactivateAnswerInformationFile! );
        }
        else
        {
            DeactivateStatus = ControlStatus.Error;
        }

        CheckCommand.NotifyCanExecuteChanged();
    }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    private void OpenFile()
    {
        var filter = $"{Resources.OpenDeactivateRequestInformationFile}|{RENTEREN.LicenseManager.Licensing.Offline.InformationFiles.DeactivateRequestInformationFiles}|*{RENTEREN.LicenseManager.Licensing.Offline.InformationFiles.DeactivateRequestInformationFilesExtension}";
        var path = ChooseFile( filter );

        // If no path comes back from the dialog, the buffer, path and statuses stay as they were.
        if( !string.IsNullOrEmpty( path ) )
        {
            // Null here means the file could not be read as request information. The buffer, path
            // and statuses are then left unchanged.
            var buffer = LoadFile( path );
            var invalid = buffer == null;

            if( invalid )
            {
                // Falls back to generated text when the resource string is missing.
                MessageBox.Show( Resources.InvalidInformationFile ?? $"No information about {nameof(Resources.InvalidInformationFile)} found...", null, MessageBoxButton.OK, MessageBoxImage.Hand );
            }
            else
            {
                _licenseInformationBuffer = buffer;
                SelectedFilePath = path;
                // Both statuses are reset so that a newly selected file must pass a check before
                // it can be deactivated.
                CheckStatus = ControlStatus.None;
                CheckCommand.NotifyCanExecuteChanged();
                DeactivateStatus = ControlStatus.None;
                DeactivateCommand.NotifyCanExecuteChanged();
            }
        }
    }
}
