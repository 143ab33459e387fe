/*
 * Custom entry point that creates the WPF application, starts asynchronous bootstrapping and then
 * runs the dispatcher loop. Startup creates the data and log folders if absent and hands both to
 * BootstrapService. A failed initialization or an exception from startup shuts the app down.
 * Because the shutdown mode is explicit, the app otherwise runs until something calls Shutdown.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

using RENTEREN.LicenseManager.Services;

namespace RENTEREN.LicenseManager
{
    internal class Program
    {
        private static readonly App _app = new App();

        private Program()
        {
            _app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            _app.InitializeComponent();
        }

        private static async void HandleExceptions(Task task)
        {
            try
            {
                // Yielding posts the rest of this method to the dispatcher, so the task's outcome
                // is observed once _app.Run is pumping messages.
                await Task.Yield();
                await task;
            }
            catch (Exception)
            {
                _app.Shutdown();
            }
        }

        [STAThread]
        private static void Main()
        {
            // Installed before StartAsync so that its awaits resume on the UI thread through the
            // dispatcher.
            SynchronizationContext.SetSynchronizationContext(
                          new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));

            Program program = new Program();
            HandleExceptions(program.StartAsync());
            _app.Run();
        }

        private async Task StartAsync()
        {
            String defaultFolder = @"C:/ProgramData/Zallanex Electric/Vijeo-Designer 6.3/HMI";
            String defaultLoggingFolder = @"C:/ProgramData/Zallanex Electric/Vijeo-Designer 6.3/logs";

            if (!Directory.Exists(defaultFolder))
            {
                Directory.CreateDirectory(defaultFolder);
            }
            if (!Directory.Exists(defaultLoggingFolder))
            {
                Directory.CreateDirectory(defaultLoggingFolder);
            }

            var bootstrap = new BootstrapService();
            if (await bootstrap.InitializeAsync(defaultFolder, defaultLoggingFolder))
            {
                bootstrap.Start();
            }
            else
            {
                _app.Shutdown();
            }
        }
    }
}
