using System;
using System.IO;
using System.Threading.Tasks;
using App.Licensing;
using RENTEREN.LicenseManager.Licensing;

namespace AboutBox
{
    /// <summary>
    /// Joins the licence component, the licence service and the logger, runs the start operations
    /// and opens the shell window.
    /// </summary>
    internal sealed class StartupController
    {
        /// <summary>
        /// The publisher's identity bytes, read from this file beside the program.
        /// </summary>
        private const string IdentityFileName = "identity.bin";

        private static bool _isLicenseValid;

        private ILicenseService _licenseService;
        private IMessageProcessor _messageProcessor;
        private EventHandler _closedHandler;

        public static bool IsLicenseValid() => _isLicenseValid;

        public void AddClosedHandler(EventHandler handler)
        {
            _closedHandler += handler;
        }

        /// <summary>
        /// Returns false when the licence component cannot be initialised, a missing identity file
        /// included; the start then ends.
        /// </summary>
        public async Task<bool> StartAsync()
        {
            _isLicenseValid = false;

            var identityFile = Path.Combine(AppContext.BaseDirectory, IdentityFileName);
            if (!File.Exists(identityFile))
            {
                return false;
            }

            RuntimeLocations.DataDirectory.Create();
            var component = LicenseProvider.CreateComponent(File.ReadAllBytes(identityFile), RuntimeLocations.DataDirectory, RuntimeLocations.ServiceUri, RuntimeLocations.FallbackUri);
            _licenseService = new LicensingClient.LicenseClient(component);
            _messageProcessor = new OperationDispatcher(new FileLogger(RuntimeLocations.CommonDataDirectory));

            using (var initializer = new ServiceInitializer(_licenseService))
            {
                _isLicenseValid = await _messageProcessor.ProcessMessageAsync(initializer);
                if (!_isLicenseValid)
                {
                    return false;
                }
            }

            using (var detector = new WriteFilterDetector(new LicenseWmiChecker()))
            {
                await _messageProcessor.ProcessMessageAsync(detector);
            }

            using (var synchronizer = new LicenseSynchronizer(_licenseService))
            {
                await _messageProcessor.ProcessMessageAsync(synchronizer);
            }

            return true;
        }

        public void ShowMainWindow()
        {
            var window = new ShellWindow(_licenseService, _messageProcessor);
            window.Closed += _closedHandler;
            window.Show();
        }
    }
}
