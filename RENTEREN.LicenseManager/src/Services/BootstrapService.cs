using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

using RENTEREN.LicenseManager.License;
using RENTEREN.LicenseManager.Operations;
using RENTEREN.LicenseManager.Pages.Home;
using RENTEREN.LicenseManager.Primitives;
using RENTEREN.LicenseManager.Windows;

namespace RENTEREN.LicenseManager.Services
{
    internal sealed class BootstrapService
    {
        private ServiceContainer _container;

        public IServiceContainer Container => _container;

        /// <summary>
        /// The identity bytes come from identity.bin beside the program; without the file the
        /// start fails as a failed licence initialisation does.
        /// </summary>
        public async Task<bool> InitializeAsync(String storageFolder, String loggingFolder)
        {
            var operationService = new OperationService(new LoggingService());
            operationService.Initialize(new LoggingPath(loggingFolder));

            var licenseService = LicenseServiceProvider.CreateService();
            var identityFile = Path.Combine(AppContext.BaseDirectory, "identity.bin");
            if (!File.Exists(identityFile) ||
                !await licenseService.InitializeAsync(storageFolder, File.ReadAllBytes(identityFile)))
            {
                return false;
            }

            var writeFilterService = WriteFilterServiceProvider.CreateService();

            await operationService.ExecuteAsync(new WriteFilterDetectOperation(writeFilterService));
            await operationService.ExecuteAsync(new OnlineCheckOperation(licenseService));
            await operationService.ExecuteAsync(new RefreshTSOperation(licenseService));

            _container = new ServiceContainer(licenseService, operationService, writeFilterService);
            return true;
        }

        public void Start()
        {
            var window = new MainWindow(_container);
            window.Closed += (sender, e) =>
            {
                _container.Dispose();
                Application.Current.Shutdown();
            };
            window.Navigate(new HomeView());
            window.Show();
        }
    }
}
