/*
 * Hooks a handler for exceptions that reach the WPF dispatcher once startup runs, and shows the
 * full text of each one in an error dialog.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace RENTEREN.LicenseManager
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The handler never sets Handled, so the exception keeps propagating after the dialog
            // is closed.
            DispatcherUnhandledException += this.OnDispatcherUnhandledException;
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(String.Format("If you see this message, please report with this screen captuer\r\n\r\n{0}",
                e.Exception),
                "HMI License Manager",
                MessageBoxButton.OK,
                MessageBoxImage.Hand);
        }
    }
}
