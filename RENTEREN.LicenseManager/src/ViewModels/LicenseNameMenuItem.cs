/*
 * Top-level menu entry headed by license name and version, so a license named Runtime at version 2
 * reads "Runtime V2". It is always enabled and holds its child entries in MenuItems.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;

namespace RENTEREN.LicenseManager.ViewModels
{
    internal sealed class LicenseNameMenuItem : BindableBase, IMenuItemViewModel
    {
        public ObservableCollection<IMenuItemViewModel> MenuItems { get; } = new ObservableCollection<IMenuItemViewModel>();

        public LicenseNameMenuItem(ILicense license)
        {
            license.NotNull();

            this.Header = license.Name + " V" + license.Version;
            this.IsEnabled = true;
        }

        public String Header { get; }
        public Boolean IsEnabled { get; }
        public ICommand SelectCommand { get; }
    }
}
