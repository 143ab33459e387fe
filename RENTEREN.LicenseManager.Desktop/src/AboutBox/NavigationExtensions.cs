/*
 * Extension helpers for WPF navigation. ClearBackStack removes journal entries until none remain.
 * Application.Navigate resolves a relative URI against the base URI of the first NavigationWindow
 * among the application's windows and sends that window there.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Navigation;
using App.Strings;
using RENTEREN.LicenseManager.Licensing.Validation;

namespace AboutBox
{
    [ExcludeFromCodeCoverage]
    internal static class NavigationExtensions
    {
        public static void ClearBackStack(this NavigationWindow window)
        {
            while (window.CanGoBack)
            {
                window.RemoveBackEntry();
            }
        }

        public static void Navigate(this Application application, string relativeUri)
        {
            Validator.ThrowIfNull(application, StringTable.StringEntry260());
            var mainWindow = application.Windows.OfType<NavigationWindow>().FirstOrDefault();
            // When no NavigationWindow is open, the null-conditional call turns the navigation
            // into a no-op.
            mainWindow?.Navigate(new System.Uri(BaseUriHelper.GetBaseUri(mainWindow), relativeUri));
        }
    }
}
