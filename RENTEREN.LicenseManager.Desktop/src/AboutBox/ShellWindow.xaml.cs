/*
 * Hosts navigated pages and gives each new page a view model created by reflection. On every
 * content change the back stack is cleared, and the old page's disposable data context is disposed
 * and detached. Then a type named after the new content's text plus "Model" is instantiated, with
 * the license service and message processor as constructor arguments.
 */
using RENTEREN.LicenseManager.Licensing.Validation;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;

namespace AboutBox
{
    internal partial class ShellWindow : NavigationWindow
    {
        private readonly ILicenseService licenseService;
        private readonly IMessageProcessor messageProcessor;

        public ShellWindow([System.Diagnostics.CodeAnalysis.NotNull] ILicenseService licenseService, [System.Diagnostics.CodeAnalysis.NotNull] IMessageProcessor messageProcessor)
        {
            this.licenseService = Validator.ThrowIfNull(licenseService);
            this.messageProcessor = Validator.ThrowIfNull(messageProcessor);

            InitializeComponent();

            // These gesture collections are static, so clearing them removes the refresh, back and
            // forward keys for every navigation host in the process.
            NavigationCommands.Refresh.InputGestures.Clear();
            NavigationCommands.BrowseBack.InputGestures.Clear();
            NavigationCommands.BrowseForward.InputGestures.Clear();
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            NavigationExtensions.ClearBackStack(this);

            if (oldContent is FrameworkElement { DataContext: IDisposable disposable } oldElement)
            {
                disposable.Dispose();

                oldElement.DataContext = null;
            }

            if (newContent is FrameworkElement newElement)
            {
                // Type.GetType receives the content's ToString() text, so a page must render as a
                // type name with a matching Model type.
                newElement.DataContext = Activator.CreateInstance(Type.GetType($"{newContent}Model"), licenseService, messageProcessor);
            }

            base.OnContentChanged(oldContent, newContent);
        }
    }
}
