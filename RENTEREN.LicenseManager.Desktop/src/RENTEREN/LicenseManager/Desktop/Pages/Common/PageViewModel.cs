/*
 * Base view model for the pages. It checks that a license service and a message processor are
 * supplied, and it exposes a NavigateCommand that takes a relative URI string and navigates the
 * application's first NavigationWindow there.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using AboutBox;
using App.Strings;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common
{
    internal abstract class PageViewModel : ObservableObject
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ICommand _NavigateCommand;

        public PageViewModel(ILicenseService licenseService, IMessageProcessor messageProcessor)
        {
            // Both arguments are validated but not stored here.
            Validator.ThrowIfNull(licenseService, StringTable.StringEntry3());
            Validator.ThrowIfNull(messageProcessor, StringTable.StringEntry4());

            _NavigateCommand = new RelayCommand<string>(Navigate);
        }

        public ICommand NavigateCommand => _NavigateCommand;

        private static void Navigate(string url)
        {
            // Goes through the Application extension, so nothing happens when no NavigationWindow
            // is open.
            Application.Current.Navigate(url);
        }
    }
}
