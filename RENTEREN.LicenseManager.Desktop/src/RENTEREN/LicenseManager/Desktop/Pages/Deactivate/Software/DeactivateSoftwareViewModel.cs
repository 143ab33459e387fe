/*
 * Deactivates one of the licenses currently known to the license service. The view model passes
 * itself to LicenseMenuBuilder as the IHandler<ILicense>, so Handle is where a chosen license
 * arrives. Handle stores the license and fills ActivationID, and the Deactivate command is enabled
 * only while a license is selected. Deactivate runs a LicenseDeactivationService operation through
 * the message processor. On success it exposes the deactivated license and rebuilds the menu from
 * the service's licenses.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using AboutBox;
using App.Licensing;
using CommunityToolkit.Mvvm.Input;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate.Software;

internal sealed class DeactivateSoftwareViewModel : PageViewModel, IHandler<ILicense>, IDisposable
{
    private readonly ObservableCollection<IMenuItemViewModel> _menuItems = [];

    private string? _activationID;

    private ILicense? _selectedLicense;

    private IDeactivatedLicenseViewModel? _deactivateLicense;

    private ControlStatus _deactivateStatus;

    private readonly AsyncRelayCommand _deactivateCommand;

    private ILicenseService _licenseService;

    private IMessageProcessor? _messageProcessor;

    public DeactivateSoftwareViewModel( ILicenseService licenseService, IMessageProcessor messageProcessor )
        : base( licenseService, messageProcessor )
    {
        _licenseService = licenseService.ThrowIfNull( nameof( licenseService ) );
        _messageProcessor = messageProcessor.ThrowIfNull( nameof( messageProcessor ) );
        _deactivateCommand = new AsyncRelayCommand( Deactivate, CanExecuteDeactivate );

        InitializeMenuItems();
    }

    /// <summary>
    /// Counts by enumerating the service's licenses on every read.
    /// </summary>
    public int ActivatedLicensesCount => _licenseService.Licenses().Count();

    public string? ActivationID
    {
        get => _activationID;
        set
        {
            if( SetProperty( ref _activationID, value ) )
            {
                // Clearing the ID drops the selected license, which disables Deactivate. Setting a
                // non-empty value here does not select a license; only Handle does that.
                if( string.IsNullOrEmpty( _activationID ) )
                {
                    _selectedLicense = null;
                }

                DeactivateCommand.NotifyCanExecuteChanged();
            }
        }
    }

    public AsyncRelayCommand DeactivateCommand => _deactivateCommand;

    public IDeactivatedLicenseViewModel? DeactivateLicense
    {
        get => _deactivateLicense;
        set => SetProperty( ref _deactivateLicense, value );
    }

    public ControlStatus DeactivateStatus
    {
        get => _deactivateStatus;
        set => SetProperty( ref _deactivateStatus, value );
    }

    public ObservableCollection<IMenuItemViewModel> MenuItems => _menuItems;

    public void Dispose()
    {
        MenuItems.Clear();
        _licenseService = null!;
        _messageProcessor = null;
    }

    public void Handle( ILicense license )
    {
        // The license is stored before ActivationID is set, so the command notification raised by
        // the ActivationID setter sees the new selection.
        _selectedLicense = license;
        ActivationID = _selectedLicense.ActivationID.ToString();
        // Choosing a license clears the status of any earlier deactivation.
        DeactivateStatus = ControlStatus.None;
    }

    private bool CanExecuteDeactivate() => _selectedLicense is not null;

    private async Task Deactivate()
    {
        DeactivateStatus = ControlStatus.Busy;
        // The command's can-execute requires a selected license, which this dereference relies on.
        using var operation = new LicenseDeactivationService( _licenseService, _selectedLicense! );
        var result = await _messageProcessor!.ProcessMessageAsync( operation, default );

        if( result )
        {
            DeactivateLicense = new DeactivateLicenseViewModel( operation.ActivatedLicense );
            DeactivateStatus = ControlStatus.Ok;
            // The menu is rebuilt so that it reflects the service's licenses after the
            // deactivation.
            InitializeMenuItems();
        }
        else
        {
            DeactivateStatus = ControlStatus.Error;
        }
    }

    private void InitializeMenuItems()
    {
        // The menu is cleared first so that rebuilding does not duplicate entries.
        MenuItems.Clear();
        foreach( var item in LicenseMenuBuilder.BuildAvailableMenuItems( _licenseService.Licenses(), this ) )
        {
            MenuItems.Add( item );
        }
        OnPropertyChanged( nameof(_menuItems) );
    }
}
