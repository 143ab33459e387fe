/*
 * Backs the license check page. Five text fields hold the segments of an activation ID, and the
 * check command is enabled only while the joined segments parse; it runs an inquiry through the
 * message processor and exposes the result as LicenseStatus. The save command stores that license
 * through the license service, within a limit of 32 stored licenses, and then rebuilds the menu of
 * saved licenses. This instance is passed to the menu builder as an IHandler of ILicenseInfo, and
 * Handle fills the five fields from a license's stored ID.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using AboutBox;
using App.Licensing;
using App.Strings;
using CommunityToolkit.Mvvm.Input;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Check
{
    internal sealed class CheckViewModel : PageViewModel, IDisposable, IHandler<ILicenseInfo>
    {
        private ControlStatus _CheckStatus;
        private ILicenseStatusViewModel _LicenseStatus;
        private ILicenseService _LicenseService;
        private IMessageProcessor _MessageProcessor;
        private ControlStatus _SaveStatus;
        private string _Text1;
        private string _Text2;
        private string _Text3;
        private string _Text4;
        private string _Text5;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly AsyncRelayCommand _CheckCommand;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ObservableCollection<IMenuItemViewModel> _MenuItems = new ObservableCollection<IMenuItemViewModel>();
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly AsyncRelayCommand _SaveCommand;

        public CheckViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor)
            : base(licenseService, messageProcessor)
        {
            _LicenseService = Validator.ThrowIfNull(licenseService, StringTable.StringEntry3());
            _MessageProcessor = Validator.ThrowIfNull(messageProcessor, StringTable.StringEntry4());
            _CheckCommand = new AsyncRelayCommand(ExecuteCheck, CanCheck);
            _SaveCommand = new AsyncRelayCommand(ExecuteSave, CanSave);
            // Builds the initial menu from licenses already stored, before any segment has been
            // set.
            UpdateMenuItems();
        }

        public AsyncRelayCommand CheckCommand => _CheckCommand;

        public ControlStatus CheckStatus
        {
            get => _CheckStatus;
            set => SetProperty(ref _CheckStatus, value, StringTable.StringEntry397());
        }

        public ILicenseStatusViewModel LicenseStatus
        {
            get => _LicenseStatus;
            set => SetProperty(ref _LicenseStatus, value, StringTable.StringEntry398());
        }

        public ObservableCollection<IMenuItemViewModel> MenuItems => _MenuItems;

        public AsyncRelayCommand SaveCommand => _SaveCommand;

        /// <summary>
        /// Enumerates the stored licenses on each read; the count is not cached.
        /// </summary>
        public int SavedLicensesCount => _LicenseService.LicenseInfos().Count();

        public ControlStatus SaveStatus
        {
            get => _SaveStatus;
            set => SetProperty(ref _SaveStatus, value, StringTable.StringEntry415());
        }

        /// <summary>
        /// Each of the five segment setters goes through SetActivationID, so a real change to any
        /// segment resets CheckStatus and makes the check command re-evaluate CanCheck.
        /// </summary>
        public string Text1
        {
            get => _Text1;
            set => SetActivationID(ref _Text1, value, StringTable.StringEntry8());
        }

        public string Text2
        {
            get => _Text2;
            set => SetActivationID(ref _Text2, value, StringTable.StringEntry10());
        }

        public string Text3
        {
            get => _Text3;
            set => SetActivationID(ref _Text3, value, StringTable.StringEntry11());
        }

        public string Text4
        {
            get => _Text4;
            set => SetActivationID(ref _Text4, value, StringTable.StringEntry12());
        }

        public string Text5
        {
            get => _Text5;
            set => SetActivationID(ref _Text5, value, StringTable.StringEntry13());
        }

        public void Dispose()
        {
            // Empties the bound menu collection and drops the service references held by this
            // class.
            _MenuItems.Clear();
            _LicenseService = null;
            _MessageProcessor = null;
        }

        public void Handle(ILicenseInfo licenseInfo)
        {
            Validator.ThrowIfNull(licenseInfo, StringTable.StringEntry406());
            // For an ID with three parts, such as "AAAA-BBBB-CCCC", Text1 to Text3 get the parts
            // and ElementAtOrDefault gives null for Text4 and Text5; parts beyond the fifth are
            // dropped.
            var splittedActivationID = licenseInfo.ActivationID.Clone().Value.Split('-');
            Text1 = splittedActivationID.ElementAtOrDefault(0);
            Text2 = splittedActivationID.ElementAtOrDefault(1);
            Text3 = splittedActivationID.ElementAtOrDefault(2);
            Text4 = splittedActivationID.ElementAtOrDefault(3);
            Text5 = splittedActivationID.ElementAtOrDefault(4);
        }

        private bool CanCheck()
        {
            // Joins the five segments with the separator entry and lets ActivationID.Parse decide;
            // a null segment concatenates as an empty string.
            return ActivationID.Parse(Text1 + StringTable.StringEntry416() +
                                      Text2 + StringTable.StringEntry416() +
                                      Text3 + StringTable.StringEntry416() +
                                      Text4 + StringTable.StringEntry416() +
                                      Text5);
        }

        private bool CanSave()
        {
            // Saving needs a checked license and fewer than 32 stored licenses: with 31 stored it
            // is allowed, with 32 it is not.
            return LicenseStatus != null && _LicenseService.LicenseInfos().Count() < 32;
        }

        private async Task ExecuteCheck()
        {
            // Waiting shows progress while the inquiry runs; CancellationToken.None means the
            // inquiry cannot be cancelled from this page.
            CheckStatus = ControlStatus.Waiting;
            using (var command = new InquireOperation(_LicenseService, new ActivationID(Text1 + StringTable.StringEntry416() + Text2 + StringTable.StringEntry416() + Text3 + StringTable.StringEntry416() + Text4 + StringTable.StringEntry416() + Text5)))
            {
                var available = await _MessageProcessor.ProcessMessageAsync(command, CancellationToken.None);
                if (available)
                {
                    // The license info is read from the operation before the using block disposes
                    // it.
                    LicenseStatus = new LicenseStatusViewModel(command.LicenseInfo);
                    CheckStatus = ControlStatus.Passed;
                }
                else
                {
                    // Clearing LicenseStatus makes CanSave return false, so a failed check does
                    // not leave an earlier result to save.
                    LicenseStatus = null;
                    CheckStatus = ControlStatus.Failed;
                }
            }
        }

        private async Task ExecuteSave()
        {
            SaveStatus = ControlStatus.Waiting;
            // LicenseStatus is read when the save starts; CanSave required it to be non-null for
            // the command to be enabled.
            using (var command = new SaveOperation(_LicenseService, LicenseStatus.License))
            {
                var saved = await _MessageProcessor.ProcessMessageAsync(command, CancellationToken.None);
                if (saved)
                {
                    SaveStatus = ControlStatus.Passed;
                    // Rebuilding the menu lists the newly saved license and raises the change
                    // notification in UpdateMenuItems.
                    UpdateMenuItems();
                }
                else
                {
                    SaveStatus = ControlStatus.Failed;
                }
            }
        }

        private void SetActivationID(ref string currentField, string value, [CallerMemberName] string propertyName = null)
        {
            // SetProperty returns false when the value is unchanged, so setting the same segment
            // again keeps the current CheckStatus.
            if (SetProperty(ref currentField, value, propertyName))
            {
                CheckStatus = ControlStatus.Default;
                CheckCommand.NotifyCanExecuteChanged();
            }
        }

        private void UpdateMenuItems()
        {
            // Clearing and refilling the same collection keeps bindings to MenuItems intact
            // instead of replacing the instance.
            MenuItems.Clear();
            foreach (var menuItemViewModel in LicenseMenuBuilder.BuildAllMenuItems(_LicenseService.LicenseInfos(), this))
            {
                MenuItems.Add(menuItemViewModel);
            }

            // Raises a change notification for a property named by a string table entry once the
            // menu has been rebuilt.
            OnPropertyChanged(StringTable.StringEntry417());
        }
    }
}
