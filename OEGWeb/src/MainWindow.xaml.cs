/*
 * Checks that the Windows service named "OmegaEnterpriseGateway" is installed and running,
 * starting it and waiting up to 60 seconds if it is not, and then shows its local web UI in an
 * embedded browser. On window initialization, a background task does the service check and builds
 * the localhost URL from GlobalParameters. It then switches to the UI thread to navigate and swap
 * the wait text for the browser. Script error dialogs are turned off at startup and again after
 * each navigation. Two buttons open the user manual PDF and the config tool from the executable's
 * folder, showing any launch error in a message box.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Omega.Infrastructure.Core;
using System.ServiceProcess;

namespace OEGWeb
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set by CheckOEGStatus; stays null when no installed service has the expected name.
        /// </summary>
        private ServiceController _oegController;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
            // Document may still be null here, in which case SetSilent does nothing; the call
            // after each navigation covers loaded pages.
            SetSilent(wbOEG, true);

            // Runs off the UI thread so the start-and-wait of up to 60 seconds does not freeze the
            // window; all control updates go through the Dispatcher.
            Task.Run(() =>
            {
                // When the gateway can't be run, the wait text holds the reason and stays shown.
                if (!CheckOEGStatus())
                {
                    return;
                }

                var url = string.Empty;
                if (GlobalParameters.Instance.EnableHTTPS)
                {
                    url = $"https://localhost:{GlobalParameters.Instance.WebServerPort}";
                }
                else
                {
                    url = $"http://localhost:{GlobalParameters.Instance.WebServerPort}";
                }

                // WPF controls may only be touched on the thread that owns them.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    wbOEG.Navigate(url);
                    tbWait.Visibility = Visibility.Hidden;
                    wbOEG.Visibility = Visibility.Visible;
                });
            });
        }

        private void WbOEG_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // Each navigation can bring a new Document, so the setting is applied again against
            // it.
            SetSilent(wbOEG, true);
        }

        private bool CheckOEGStatus()
        {
            // Exact, case-sensitive name match; no match yields null.
            _oegController = ServiceController.GetServices()
                .FirstOrDefault(s => s.ServiceName == "OmegaEnterpriseGateway");

            if (_oegController == null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    tbWait.Text = @"Omega enterprise gateway is not installed on this machine. Please install omega enterprise gateway and try again.";
                });
                return false;
            }

            // A service that is already running is left alone and the start and wait below are
            // skipped.
            if (_oegController.Status == ServiceControllerStatus.Running)
            {
                return true;
            }

            var timeout = new TimeSpan(0, 0, 60);
            try
            {
                // Start throws when the service can't be started, for example without the right to
                // control services; WaitForStatus throws if the service has not reached Running
                // within the timeout.
                _oegController.Start();
                _oegController.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
            catch
            {
                //Exception occurred starting or waiting for status
                if (_oegController.Status == ServiceControllerStatus.Stopped)
                {
                    // Reached only when the status reads Stopped after the exception; any other
                    // status, such as StartPending after a timeout, falls through to return true
                    // and the page is loaded anyway.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        tbWait.Text = @"Fail to start Omega Enterprise Gateway service. Please try to use windows service console to start the service and try again.";
                    });
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Suppresses/enables error dialogs that might be shown by the browser.
        /// </summary>
        /// <param name="browser">The WebBrowser.</param>
        /// <param name="silent">True to suppress script errors, false to enable.</param>
        public static void SetSilent(WebBrowser browser, bool silent)
        {
            if (browser == null) throw new ArgumentNullException("browser");

            // A null Document or one not exposing this interface leaves the setting unchanged.
            var wbServiceProvider = browser.Document as IOleServiceProvider;
            if (wbServiceProvider != null)
            {
                var IID_IWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
                var IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E");

                object webBrowser;
                // Asks the document's service provider for the hosting browser's automation
                // object.
                wbServiceProvider.QueryService(ref IID_IWebBrowserApp, ref IID_IWebBrowser2, out webBrowser);

                if (webBrowser != null)
                {
                    // Late-bound property set through reflection, since the returned object is
                    // typed only as object.
                    webBrowser.GetType().InvokeMember("Silent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.PutDispProperty, null, webBrowser, new object[] { silent });
                }
            }
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // UseShellExecute lets the PDF open in whatever application is registered for that
                // file type.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                    + "\\OMEGA Enterprise Gateway Users Manual.pdf") { UseShellExecute = true });
            }
            catch(Exception ex)
            {
                // A missing file or absent PDF handler surfaces here instead of ending the
                // application.
                MessageBox.Show(ex.Message);
            }
        }

        private void btnConfig_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The path is built from the running assembly's folder, not the current working
                // directory.
                System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) 
                    + "\\Omega.OEG.Config.exe");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
