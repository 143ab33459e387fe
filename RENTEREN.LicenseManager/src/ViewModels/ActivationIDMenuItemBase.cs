/*
 * Base menu entry showing a license's activation ID. Choosing it passes the license itself to the
 * parent item's SelectCommand, so a single handler on the parent serves every child. Subclasses
 * reassign IsEnabled after the base constructor sets it from IsReturnable.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

using JaldeMex.BrandIdentity.Common.Commands;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;

namespace RENTEREN.LicenseManager.ViewModels
{
    internal abstract class ActivationIDMenuItemBase : BindableBase, IMenuItemViewModel
    {
        private readonly IMenuItemViewModel _context;
        private readonly ILicense _license;

        public ObservableCollection<IMenuItemViewModel> MenuItems { get; } = new ObservableCollection<IMenuItemViewModel>();

        public ActivationIDMenuItemBase(IMenuItemViewModel context, ILicense license)
        {
            _context = context.NotNull();
            _license = license.NotNull();

            this.Header = license.ActivationID.ToString();
            // Default only; each subclass constructor reassigns it after this runs.
            this.IsEnabled = license.IsReturnable;

            this.SelectCommand = new RelayCommand(this.OnSelect);
        }

        public String Header { get; }
        public Boolean IsEnabled { get; protected set; }
        public ICommand SelectCommand { get; }

        private void OnSelect(Object parameter)
        {
            _context.SelectCommand.Execute(_license);
        }
    }
}
