using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace RENTEREN.LicenseManager.ViewModels
{
    internal interface IMenuItemViewModel
    {
        String Header { get; }
        Boolean IsEnabled { get; }
        ObservableCollection<IMenuItemViewModel> MenuItems { get; }
        ICommand SelectCommand { get; }
    }
}
