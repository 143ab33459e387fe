/*
 * Adds a handler for exceptions left unhandled on the UI dispatcher, after base startup has run.
 * The handler shows each exception's message and stack trace in an error box, titled with the
 * product name from the executing assembly's file version info.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Threading;

namespace RENTEREN.LicenseManager.Desktop
{
    public partial class App : System.Windows.Application
    {
        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            base.OnStartup(e);

            DispatcherUnhandledException += AppDispatcherUnhandledException;
        }

        private void AppDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            System.Windows.MessageBox.Show($"{e.Exception.Message}\r\n{e.Exception.StackTrace}", FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }
    }
}
