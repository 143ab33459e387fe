/*
 * Drives online deactivation in two gated steps. Handle supplies a license, and Check runs an
 * InquireOperation for its activation ID. Only a successful check enables Deactivate, which runs a
 * LicenseDeactivationService. After a successful deactivation the menu items are rebuilt from the
 * service's current license list. Check is disabled while a deactivation is Busy, and each step
 * refreshes the other command's CanExecute by hand, because the status setters raise no command
 * notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AboutBox;
using App.Licensing;
using CommunityToolkit.Mvvm.Input;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate.Online
{
	internal sealed class OnlineDeactivateViewModel : PageViewModel, IHandler<ILicense>, IDisposable
	{
		private string activationId;

		private ControlStatus checkStatus;

		private IDeactivatedLicenseViewModel deactivateLicense;

		private ControlStatus deactivateStatus;

		private ILicenseStatusViewModel licenseStatus;

		private ILicenseService licenseService;

		private IMessageProcessor messageProcessor;

		/// <summary>
		/// The license both commands act on. Handle sets it, and it is cleared when ActivationID is
		/// set to an empty string.
		/// </summary>
		private ILicense license;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly AsyncRelayCommand checkCommand;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly AsyncRelayCommand deactivateCommand;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ObservableCollection<IMenuItemViewModel> menuItems = new ObservableCollection<IMenuItemViewModel>();

		/// <summary>
		/// The service's licenses are enumerated on every read; RefreshMenuItems raises a change
		/// for all properties so bindings re-read this count.
		/// </summary>
		public int ActivatedLicensesCount => licenseService.Licenses().Count();

		public string ActivationID
		{
			get
			{
				return activationId;
			}
			set
			{
				if (SetProperty(ref activationId, value, "ActivationID"))
				{
					// Emptying the ID drops the license, which disables both commands. Typing a
					// non-empty ID does not select a license.
					if (string.IsNullOrEmpty(activationId))
					{
						license = null;
					}
					CheckCommand.NotifyCanExecuteChanged();
					DeactivateCommand.NotifyCanExecuteChanged();
				}
			}
		}

		public AsyncRelayCommand CheckCommand => checkCommand;

		public ControlStatus CheckStatus
		{
			get
			{
				return checkStatus;
			}
			set
			{
				SetProperty(ref checkStatus, value, "CheckStatus");
			}
		}

		public AsyncRelayCommand DeactivateCommand => deactivateCommand;

		public IDeactivatedLicenseViewModel DeactivateLicense
		{
			get
			{
				return deactivateLicense;
			}
			set
			{
				SetProperty(ref deactivateLicense, value, "DeactivateLicense");
			}
		}

		public ControlStatus DeactivateStatus
		{
			get
			{
				return deactivateStatus;
			}
			set
			{
				SetProperty(ref deactivateStatus, value, "DeactivateStatus");
			}
		}

		public ILicenseStatusViewModel LicenseStatus
		{
			get
			{
				return licenseStatus;
			}
			set
			{
				SetProperty(ref licenseStatus, value, "LicenseStatus");
			}
		}

		public ObservableCollection<IMenuItemViewModel> MenuItems => menuItems;

		public OnlineDeactivateViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor)
			: base(licenseService, messageProcessor)
		{
			this.licenseService = Validator.ThrowIfNull(licenseService, "licenseService");
			this.messageProcessor = Validator.ThrowIfNull(messageProcessor, "messageProcessor");
			checkCommand = new AsyncRelayCommand(CheckAsync, CanCheck);
			deactivateCommand = new AsyncRelayCommand(DeactivateAsync, CanDeactivate);
			RefreshMenuItems();
		}

		public void Dispose()
		{
			// Empties the menu and drops the service references.
			MenuItems.Clear();
			licenseService = null;
			messageProcessor = null;
		}

		public void Handle(ILicense value)
		{
			license = value;
			// The license is stored before ActivationID is set, so the command refresh inside the
			// setter already sees it; a null value would throw here.
			ActivationID = license.ActivationID.ToString();
			// Resetting CheckStatus stops a previous license's successful check from enabling
			// Deactivate for this one.
			CheckStatus = ControlStatus.None;
			DeactivateStatus = ControlStatus.None;
			// Explicit refresh, because the ActivationID setter notifies only when the ID text
			// changed.
			CheckCommand.NotifyCanExecuteChanged();
			DeactivateCommand.NotifyCanExecuteChanged();
		}

		private bool CanCheck()
		{
			if (license != null)
			{
				// Besides this, AsyncRelayCommand by default reports false while its own execution
				// is still running.
				return DeactivateStatus != ControlStatus.Busy;
			}
			return false;
		}

		private bool CanDeactivate()
		{
			if (license != null)
			{
				return CheckStatus == ControlStatus.Success;
			}
			return false;
		}

		private async Task CheckAsync()
		{
			CheckStatus = ControlStatus.Busy;
			// The operation gets a new ActivationID built from the value of a clone of the
			// license's ID, not the license's ID object.
			using (InquireOperation operation = new InquireOperation(licenseService, new RENTEREN.LicenseManager.Licensing.DataTypes.ActivationID(license.ActivationID.Clone().Value)))
			{
				if (await messageProcessor.ProcessMessageAsync(operation, default(CancellationToken)))
				{
					LicenseStatus = new LicenseStatusViewModel(operation.LicenseInfo);
					CheckStatus = ControlStatus.Success;
					// DeactivateStatus is reset on both outcomes so an earlier deactivation result
					// is not shown beside a new check.
					DeactivateStatus = ControlStatus.None;
				}
				else
				{
					LicenseStatus = null;
					CheckStatus = ControlStatus.Error;
					DeactivateStatus = ControlStatus.None;
				}
				// The CheckStatus setter does not notify commands, so Deactivate is refreshed
				// here.
				DeactivateCommand.NotifyCanExecuteChanged();
			}
		}

		private async Task DeactivateAsync()
		{
			DeactivateStatus = ControlStatus.Busy;
			// CanCheck now sees Busy and disables Check for the duration.
			CheckCommand.NotifyCanExecuteChanged();
			using (LicenseDeactivationService service = new LicenseDeactivationService(licenseService, license))
			{
				if (await messageProcessor.ProcessMessageAsync(service, default(CancellationToken)))
				{
					DeactivateLicense = new DeactivateLicenseViewModel(service.ActivatedLicense);
					DeactivateStatus = ControlStatus.Success;
					// The license list changed, so the menu and the activated count are rebuilt.
					RefreshMenuItems();
				}
				else
				{
					DeactivateStatus = ControlStatus.Error;
				}
			}
			// Re-enables Check once the status has left Busy, on either outcome.
			CheckCommand.NotifyCanExecuteChanged();
		}

		private void RefreshMenuItems()
		{
			MenuItems.Clear();
			// The builder receives this view model as its IHandler<ILicense>, the interface
			// through which Handle accepts a license.
			foreach (IMenuItemViewModel item in LicenseMenuBuilder.BuildAvailableMenuItems(licenseService.Licenses(), this))
			{
				MenuItems.Add(item);
			}
			// An empty property name signals that every property changed.
			OnPropertyChanged("");
		}
	}
}
