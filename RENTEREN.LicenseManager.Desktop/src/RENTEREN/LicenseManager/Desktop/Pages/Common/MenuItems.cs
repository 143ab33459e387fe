/*
 * Defines the view-model nodes of the license menus: a grouping node keyed by license name, and
 * child nodes that show an activation ID or seat counts. Each node exposes a header, enabled and
 * stays-open flags, a child collection and a select command through IMenuItemViewModel. Headers
 * are computed once in the constructor and never change. Child collections are observable, so
 * items the builder adds after construction reach bound views. Seat and returnable-activation
 * items wrap a private Select in a RelayCommand that hands their stored license object to the
 * handler given at construction.
 */
namespace RENTEREN.LicenseManager.Desktop.Pages.Common
{
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    using JaldeMex.BrandIdentity.Common.Localization;

    using CommunityToolkit.Mvvm.Input;

    using global::AboutBox;
    using global::App.Strings;

    using Licensing;
    using Licensing.Validation;

    /// <summary>
    /// Grouping node. Its header is also the key the builders compare, so changing the header
    /// format changes which licenses merge into one group.
    /// </summary>
    internal sealed class LicenseNameMenuItem : IMenuItemViewModel
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly string m_Header;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ObservableCollection<IMenuItemViewModel> m_MenuItems =
            new ObservableCollection<IMenuItemViewModel>();

        /// <summary>
        /// Tier4 is checked first, so a Tier4 license gets the name-only format even when
        /// permanent. Only a permanent license of another tier gets the name-and-version format;
        /// every other license falls back to name-only.
        /// </summary>
        public LicenseNameMenuItem(ILicenseBase license)
        {
            // Throws before any property of a null license is read.
            Validator.ThrowIfNull(license, StringTable.StringEntry407());

            if (license.Tier == LicenseTier.Tier4)
            {
                m_Header = string.Format(StringTable.StringEntry409(), license.Name);
                return;
            }

            if (license.IsPermanent)
            {
                m_Header = string.Format(StringTable.StringEntry410(), license.Name, license.Version);
                return;
            }

            m_Header = string.Format(StringTable.StringEntry409(), license.Name);
        }

        #region IMenuItemViewModel Members

        public string Header
        {
            get => m_Header;
        }

        public bool IsEnabled
        {
            get => true;
        }

        /// <summary>
        /// Reports true, as the activation-ID nodes do, while the selectable leaf items report
        /// false.
        /// </summary>
        public bool IsStaysOpen
        {
            get => true;
        }

        public ObservableCollection<IMenuItemViewModel> MenuItems
        {
            get => m_MenuItems;
        }

        /// <summary>
        /// Returns null because the node has no action of its own and only holds children.
        /// </summary>
        public ICommand SelectCommand
        {
            get => null;
        }

        #endregion
    }

    /// <summary>
    /// Middle node of the "available" tree; the builder adds one seat item under it.
    /// </summary>
    internal sealed class AvailableActivationIDMenuItem : IMenuItemViewModel
    {
        private readonly IHandler<ILicenseInfo> m_SelectLicenseInfo;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly string m_Header;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ObservableCollection<IMenuItemViewModel> m_MenuItems =
            new ObservableCollection<IMenuItemViewModel>();

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ICommand m_SelectCommand;

        private readonly ILicenseInfo m_SelectedLicenseInfo;

        public AvailableActivationIDMenuItem(ILicenseInfo licenseInfo, IHandler<ILicenseInfo> selectLicenseInfo)
        {
            m_SelectedLicenseInfo = Validator.ThrowIfNull(licenseInfo, StringTable.StringEntry407());
            m_SelectLicenseInfo = Validator.ThrowIfNull(selectLicenseInfo, StringTable.StringEntry259());
            // The activation ID's string form is the header; it is not part of the grouping, so
            // duplicate IDs under one name simply appear twice.
            m_Header = m_SelectedLicenseInfo.ActivationID.ToString();
        }

        #region IMenuItemViewModel Members

        public string Header
        {
            get => m_Header;
        }

        public bool IsEnabled
        {
            get => true;
        }

        public bool IsStaysOpen
        {
            get => true;
        }

        public ObservableCollection<IMenuItemViewModel> MenuItems
        {
            get => m_MenuItems;
        }

        public ICommand SelectCommand
        {
            get => m_SelectCommand;
        }

        #endregion
    }

    /// <summary>
    /// Selectable leaf of the "available" tree, showing seat counts for one license.
    /// </summary>
    internal sealed class AvailableSeatMenuItem : IMenuItemViewModel
    {
        private readonly IHandler<ILicenseInfo> m_SelectLicenseInfo;

        private readonly ILicenseInfo m_SelectedLicenseInfo;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly string m_Header;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ObservableCollection<IMenuItemViewModel> m_MenuItems =
            new ObservableCollection<IMenuItemViewModel>();

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ICommand m_SelectCommand;

        public AvailableSeatMenuItem(ILicenseInfo licenseInfo, IHandler<ILicenseInfo> selectLicenseInfo)
        {
            m_SelectedLicenseInfo = Validator.ThrowIfNull(licenseInfo, StringTable.StringEntry407());
            m_SelectLicenseInfo = Validator.ThrowIfNull(selectLicenseInfo, StringTable.StringEntry259());
            // Arguments are the available count, the total volume and a localized word. When
            // Localize returns null, the raw string-table entry is used instead, so the format
            // always receives a third argument. Counts are read once here, so later changes to the
            // license do not update the header.
            m_Header = string.Format(StringTable.StringEntry408(),
                                     m_SelectedLicenseInfo.Available.Value, m_SelectedLicenseInfo.Volume.Value,
                                     LocalizationManager.Instance.Localize(StringTable.StringEntry78()) ?? StringTable.StringEntry78());
            // RelayCommand built from only an Action can always execute; each invocation runs
            // Select.
            m_SelectCommand = new RelayCommand(Select);
        }

        #region IMenuItemViewModel Members

        public string Header
        {
            get => m_Header;
        }

        public bool IsEnabled
        {
            get => true;
        }

        public bool IsStaysOpen
        {
            get => false;
        }

        public ObservableCollection<IMenuItemViewModel> MenuItems
        {
            get => m_MenuItems;
        }

        public ICommand SelectCommand
        {
            get => m_SelectCommand;
        }

        #endregion

        /// <summary>
        /// Passes the exact license info this item was built for, not a copy chosen at click time.
        /// </summary>
        private void Select()
        {
            m_SelectLicenseInfo.Handle(m_SelectedLicenseInfo);
        }
    }

    /// <summary>
    /// Built the same way as AvailableActivationIDMenuItem; used by BuildAllMenuItems for the "all"
    /// tree.
    /// </summary>
    internal sealed class AllActivationIDMenuItem : IMenuItemViewModel
    {
        private readonly IHandler<ILicenseInfo> m_SelectLicenseInfo;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly string m_Header;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ObservableCollection<IMenuItemViewModel> m_MenuItems =
            new ObservableCollection<IMenuItemViewModel>();

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ICommand m_SelectCommand;

        private readonly ILicenseInfo m_SelectedLicenseInfo;

        public AllActivationIDMenuItem(ILicenseInfo licenseInfo, IHandler<ILicenseInfo> selectLicenseInfo)
        {
            m_SelectedLicenseInfo = Validator.ThrowIfNull(licenseInfo, StringTable.StringEntry407());
            m_SelectLicenseInfo = Validator.ThrowIfNull(selectLicenseInfo, StringTable.StringEntry259());
            m_Header = m_SelectedLicenseInfo.ActivationID.ToString();
        }

        #region IMenuItemViewModel Members

        public string Header
        {
            get => m_Header;
        }

        public bool IsEnabled
        {
            get => true;
        }

        public bool IsStaysOpen
        {
            get => true;
        }

        public ObservableCollection<IMenuItemViewModel> MenuItems
        {
            get => m_MenuItems;
        }

        public ICommand SelectCommand
        {
            get => m_SelectCommand;
        }

        #endregion
    }

    /// <summary>
    /// Built the same way as AvailableSeatMenuItem, with the same header format and handler call;
    /// used by BuildAllMenuItems.
    /// </summary>
    internal sealed class AllSeatMenuItem : IMenuItemViewModel
    {
        private readonly IHandler<ILicenseInfo> m_SelectLicenseInfo;

        private readonly ILicenseInfo m_SelectedLicenseInfo;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly string m_Header;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ObservableCollection<IMenuItemViewModel> m_MenuItems =
            new ObservableCollection<IMenuItemViewModel>();

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ICommand m_SelectCommand;

        public AllSeatMenuItem(ILicenseInfo licenseInfo, IHandler<ILicenseInfo> selectLicenseInfo)
        {
            m_SelectedLicenseInfo = Validator.ThrowIfNull(licenseInfo, StringTable.StringEntry407());
            m_SelectLicenseInfo = Validator.ThrowIfNull(selectLicenseInfo, StringTable.StringEntry259());
            m_Header = string.Format(StringTable.StringEntry408(),
                                     m_SelectedLicenseInfo.Available.Value, m_SelectedLicenseInfo.Volume.Value,
                                     LocalizationManager.Instance.Localize(StringTable.StringEntry78()) ?? StringTable.StringEntry78());
            m_SelectCommand = new RelayCommand(Select);
        }

        #region IMenuItemViewModel Members

        public string Header
        {
            get => m_Header;
        }

        public bool IsEnabled
        {
            get => true;
        }

        public bool IsStaysOpen
        {
            get => false;
        }

        public ObservableCollection<IMenuItemViewModel> MenuItems
        {
            get => m_MenuItems;
        }

        public ICommand SelectCommand
        {
            get => m_SelectCommand;
        }

        #endregion

        private void Select()
        {
            m_SelectLicenseInfo.Handle(m_SelectedLicenseInfo);
        }
    }

    /// <summary>
    /// Selectable leaf for an ILicense: there is no seat level below it, so the activation-ID node
    /// itself carries the command.
    /// </summary>
    internal sealed class ReturnableActivationMenuItem : IMenuItemViewModel
    {
        private readonly IHandler<ILicense> m_Action;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly string m_Header;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ObservableCollection<IMenuItemViewModel> m_MenuItems =
            new ObservableCollection<IMenuItemViewModel>();

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ICommand m_SelectCommand;

        private readonly ILicense m_SelectedLicense;

        public ReturnableActivationMenuItem(ILicense license, IHandler<ILicense> action)
        {
            m_SelectedLicense = Validator.ThrowIfNull(license, StringTable.StringEntry407());
            m_Action = Validator.ThrowIfNull(action, StringTable.StringEntry259());
            // The header is the activation ID only; the license name is shown by the parent group.
            m_Header = m_SelectedLicense.ActivationID.ToString();
            // Created last, after the license and handler fields are set, so Select never sees
            // them unassigned.
            m_SelectCommand = new RelayCommand(Select);
        }

        #region IMenuItemViewModel Members

        public string Header
        {
            get => m_Header;
        }

        public bool IsEnabled
        {
            get => true;
        }

        public bool IsStaysOpen
        {
            get => false;
        }

        public ObservableCollection<IMenuItemViewModel> MenuItems
        {
            get => m_MenuItems;
        }

        public ICommand SelectCommand
        {
            get => m_SelectCommand;
        }

        #endregion

        /// <summary>
        /// Hands the stored license to the action supplied by the caller of the ILicense builder.
        /// </summary>
        private void Select()
        {
            m_Action.Handle(m_SelectedLicense);
        }
    }
}
