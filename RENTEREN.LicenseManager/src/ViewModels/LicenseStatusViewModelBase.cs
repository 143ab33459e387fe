/*
 * Base menu entry showing how many seats of a license remain, in the same "available / volume"
 * format as the saved-license rows. Selecting it forwards the license to the parent item's
 * SelectCommand. Subclasses replace the default IsEnabled rule.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

using JaldeMex.BrandIdentity.Common.Commands;
using static JaldeMex.BrandIdentity.Common.Localization.LocalizationManager;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;

namespace RENTEREN.LicenseManager.ViewModels
{
    internal abstract class LicenseStatusViewModelBase : BindableBase, IMenuItemViewModel
    {
        private readonly IMenuItemViewModel _context;
        private readonly ILicense _license;

        public ObservableCollection<IMenuItemViewModel> MenuItems { get; } = new ObservableCollection<IMenuItemViewModel>();

        public LicenseStatusViewModelBase(IMenuItemViewModel context, ILicense license)
        {
            _context = context.NotNull();
            _license = license.NotNull();

            // Example: Available 0 and Volume 10 gives "0 / 10 " plus the localized String36 text.
            this.Header = $"{license.Available} / {license.Volume} {Instance.Localize("String36")}";
            this.IsEnabled = license.IsReturnable;

            this.SelectCommand = new RelayCommand(this.OnSelect);
        }

        public String Header { get; }
        public Boolean IsEnabled { get; protected set; }
        public ICommand SelectCommand { get; }

        private void OnSelect(Object parameter)
        {
            // The parent receives the license, not this entry, so its handler needs no knowledge
            // of the child types.
            _context.SelectCommand.Execute(_license);
        }
    }
}
