/*
 * Holds one activation ID entry in the offline request list, along with its removal state and
 * commands. RequestCommand and CancelCommand only switch RemoveStatus between Processing and
 * Unknown; any other status comes from outside. RemoveCommand passes the item itself to the
 * handler injected by its owner, so the owner decides what removal does. Status changes raise
 * property-change notifications through SetProperty so bound controls refresh.
 */
using System.Threading.Tasks;
using System.Windows;
using AboutBox;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Desktop.Pages.Save;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Offline.CreateRequest;

internal sealed class ActivatingActivationIDItemViewModel : ObservableObject, ILicenseRemoveStatusItemViewModel
{
    /// <summary>
    /// Receives this item when RemoveCommand runs; the constructor checks that it is non-null.
    /// </summary>
    private readonly IAsyncHandler<ActivatingActivationIDItemViewModel> removeAction;
    private readonly RelayCommand requestCommand;
    private readonly RelayCommand cancelCommand;
    private readonly AsyncRelayCommand removeCommand;

    private ActivationID? activationID = null;

    private ControlStatus removeStatus;

    public ActivatingActivationIDItemViewModel(ActivationID activationID,
        IAsyncHandler<ActivatingActivationIDItemViewModel> removeAction)
    {
        // Validator.ThrowIfNull returns its argument, so the check and the assignment happen in
        // one step.
        this.removeAction = Validator.ThrowIfNull(removeAction);

        this.ActivationID = activationID;

        this.cancelCommand = new RelayCommand(this.ExecuteCancel);
        this.removeCommand = new AsyncRelayCommand(this.ExecuteRemoveOperationAsync);
        this.requestCommand = new RelayCommand(this.ExecuteRequest);
    }

    public ActivationID? ActivationID
    {
        get => this.activationID;
        set => this.SetProperty(ref this.activationID, value);
    }

    public RelayCommand CancelCommand => this.cancelCommand;

    /// <summary>
    /// Computed on each read. It is not re-notified when ActivationID changes, because only
    /// ActivationID raises a change.
    /// </summary>
    public string DisplayActivationID => this.ActivationID!.ToString();

    public AsyncRelayCommand RemoveCommand => this.removeCommand;

    public ControlStatus RemoveStatus
    {
        get => this.removeStatus;
        set => this.SetProperty(ref this.removeStatus, value);
    }

    public RelayCommand RequestCommand => this.requestCommand;

    private void ExecuteCancel()
    {
        // Returns the item to its neutral state, undoing RequestCommand.
        this.RemoveStatus = ControlStatus.Unknown;
    }

    private Task ExecuteRemoveOperationAsync()
    {
        // The handler's task is returned so that AsyncRelayCommand tracks it until removal
        // finishes.
        return this.removeAction.HandleAsync(this);
    }

    private void ExecuteRequest()
    {
        this.RemoveStatus = ControlStatus.Processing;
    }
}
