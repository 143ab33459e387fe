/*
 * Starts the WPF application with asynchronous startup. A dispatcher synchronization context is
 * installed before any await, so startup resumes on the UI thread. Main starts MainWindowAsync,
 * hands the task to an async void observer, then enters the dispatcher loop with Run. Because
 * shutdown is explicit, the process ends once Shutdown is called. Here that happens when startup
 * reports it cannot run, when the startup task throws, or when the startup controller's closed
 * handler fires.
 */
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace AboutBox
{
    [SuppressMessage("ReSharper", "InconsistentNaming"), ExcludeFromCodeCoverage]
    internal sealed class Bootstrap
    {
        private static readonly RENTEREN.LicenseManager.Desktop.App _application = new();

        [STAThread]
        private static void Main()
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());

            var bootstrap = new Bootstrap();

            var mainWindowTask = bootstrap.MainWindowAsync();

#pragma warning disable CS4008, VSTHRD101
            Main(mainWindowTask);
#pragma warning restore CS4008, VSTHRD101

            _application.Run();
        }

        [UsedImplicitly, NotNull]
        private static async void Main([NotNull] Task mainWindowTask)
        {
            // Yielding posts the rest of this method to the dispatcher, so the await runs only
            // after Run has started the message loop.
            await Task.Yield();

            try
            {
                await mainWindowTask;
            }
            catch (Exception)
            {
                _application.Shutdown();
            }
        }

        private Bootstrap()
        {
            // Must be set before any window opens and closes, or closing a window could end the
            // app before startup finishes.
            _application.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            _application.InitializeComponent();
        }

        [NotNull]
        private async Task MainWindowAsync()
        {
            var startupController = new StartupController();

            startupController.AddClosedHandler(delegate { _application.Shutdown(); });

            var canRun = await startupController.StartAsync();

            if (canRun)
            {
                startupController.ShowMainWindow();
            }
            else
            {
                _application.Shutdown();
            }
        }
    }
}
