/*
 * Activates a license online from an activation ID typed into five text segments. The segments are
 * joined as "a-b-c-d-e" and checked with ActivationID.Parse. CheckCommand runs an InquireOperation
 * to fetch license information, and ActivateCommand runs an ActivationOperation; both go through
 * the message processor. Activation is enabled only while CheckStatus is Valid. Any real edit to a
 * segment goes through the private SetProperty overload, which resets both statuses to Unknown and
 * refreshes both commands, so a changed ID must be checked again. Check is disabled while
 * activation is Processing. Dispose clears the service references that both commands use.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using AboutBox;
using App.Licensing;
using CommunityToolkit.Mvvm.Input;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Online;

internal sealed class OnlineActivateViewModel : PageViewModel, IDisposable
{
    /// <summary>
    /// string.Format turns null segments into empty text. With Text1 to Text5 set to "A", "B", "C",
    /// "D", "E" it yields "A-B-C-D-E"; with all five null it yields "----".
    /// </summary>
    private const string
        ActivationIDFormat = "{0}-{1}-{2}-{3}-{4}";

    private readonly AsyncRelayCommand activateCommand;
    private readonly AsyncRelayCommand checkCommand;
    private IActivatedLicenseViewModel? activatedLicense;
    private ControlStatus activateStatus;
    private ControlStatus checkStatus;
    /// <summary>
    /// Holds the result of the last successful check; a failed check sets it to null.
    /// </summary>
    private ILicenseStatusViewModel? licenseStatus;
    private ILicenseService? licenseService;
    private IMessageProcessor? messageProcessor;
    private string? text1;
    private string? text2;
    private string? text3;
    private string? text4;
    private string? text5;

    public OnlineActivateViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor)
        : base(licenseService, messageProcessor)
    {
        this.licenseService = Validator.ThrowIfNull(licenseService);
        this.messageProcessor = Validator.ThrowIfNull(messageProcessor);

        this.checkCommand = new AsyncRelayCommand(this.CheckAsync, this.IsCheckCommandExecutable);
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
        set => this.SetProperty(ref this.activateStatus, value);
    }

    public AsyncRelayCommand CheckCommand => this.checkCommand;

    public ControlStatus CheckStatus
    {
        get => this.checkStatus;
        set => this.SetProperty(ref this.checkStatus, value);
    }

    public ILicenseStatusViewModel? LicenseStatus
    {
        get => this.licenseStatus;
        set => this.SetProperty(ref this.licenseStatus, value);
    }

    public string? Text1
    {
        get => this.text1;

        set
        {
            // The private string overload is chosen over the inherited generic SetProperty because
            // it is non-generic. Each segment edit therefore resets the statuses.
            this.SetProperty(ref this.text1, value);
        }
    }

    public string? Text2
    {
        get => this.text2;

        set
        {
            this.SetProperty(ref this.text2, value);
        }
    }

    public string? Text3
    {
        get => this.text3;

        set
        {
            this.SetProperty(ref this.text3, value);
        }
    }

    public string? Text4
    {
        get => this.text4;

        set
        {
            this.SetProperty(ref this.text4, value);
        }
    }

    public string? Text5
    {
        get => this.text5;

        set
        {
            this.SetProperty(ref this.text5, value);
        }
    }

    public void Dispose()
    {
        this.licenseService = null;
        this.messageProcessor = null;
    }

    private bool IsCheckCommandExecutable()
    {
        // Parse is used here as a validity test on the joined ID. Check is also refused while
        // activation is Processing.
        return ActivationID.Parse(string.Format(ActivationIDFormat, this.Text1, this.Text2, this.Text3, this.Text4,
                   this.Text5)) && this.ActivateStatus != ControlStatus.Processing;
    }

    private bool IsActivateCommandExecutable()
    {
        // Requires a Valid check. Because any segment edit resets CheckStatus, activation always
        // uses the ID that was last checked.
        return ActivationID.Parse(string.Format(ActivationIDFormat, this.Text1, this.Text2, this.Text3, this.Text4,
                   this.Text5)) && this.CheckStatus == ControlStatus.Valid;
    }

    private async Task CheckAsync()
    {
        // The CheckStatus setter does not notify ActivateCommand; the call at the end of this
        // method does that.
        this.CheckStatus = ControlStatus.Processing;

        using InquireOperation operation = new(this.licenseService!,
            new ActivationID(string.Format(ActivationIDFormat, this.Text1, this.Text2, this.Text3, this.Text4,
                this.Text5)));
        bool success = await this.messageProcessor!.ProcessMessageAsync(operation, default);
        if (success)
        {
            this.LicenseStatus = new LicenseStatusViewModel(operation.LicenseInfo);
            this.CheckStatus = ControlStatus.Valid;
            // Clears any earlier activation result so it is not shown against the new check.
            this.ActivateStatus = ControlStatus.Unknown;
        }
        else
        {
            this.LicenseStatus = null;
            this.CheckStatus = ControlStatus.Invalid;
            this.ActivateStatus = ControlStatus.Unknown;
        }

        // Without this, the activate button would keep its old enabled state after CheckStatus
        // changes.
        this.activateCommand.NotifyCanExecuteChanged();
    }

    private async Task ActivateAsync()
    {
        this.ActivateStatus = ControlStatus.Processing;
        // Re-evaluates CheckCommand so that it is disabled while activation is Processing.
        this.CheckCommand.NotifyCanExecuteChanged();

        using (ActivationOperation operation = new(this.licenseService!,
            new ActivationID(string.Format(ActivationIDFormat, this.Text1, this.Text2, this.Text3, this.Text4,
                this.Text5))))
        {
            bool success = await this.messageProcessor!.ProcessMessageAsync(operation, default);
            if (success)
            {
                // GetLicense is read inside the using block, before the operation is disposed.
                this.ActivatedLicense = new ActivatedLicenseViewModel(operation.GetLicense);
                this.ActivateStatus = ControlStatus.Valid;
            }
            else
            {
                this.ActivateStatus = ControlStatus.Invalid;
            }
        }

        // Enables CheckCommand again now that activation is no longer Processing.
        this.checkCommand.NotifyCanExecuteChanged();
    }

    /// <summary>
    /// Runs the follow-up only when base.SetProperty reports a real change. For example, after a
    /// Valid check, typing a different value into Text3 sets CheckStatus to Unknown, so
    /// IsActivateCommandExecutable returns false until the ID is checked again. Assigning the same
    /// value resets nothing.
    /// </summary>
    private void SetProperty(ref string? field, string? newValue, [CallerMemberName] string? propertyName = null)
    {
        if (base.SetProperty(ref field, newValue, propertyName))
        {
            this.CheckStatus = ControlStatus.Unknown;
            this.CheckCommand.NotifyCanExecuteChanged();
            this.ActivateStatus = ControlStatus.Unknown;
            this.ActivateCommand.NotifyCanExecuteChanged();
        }
    }
}
