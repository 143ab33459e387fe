/*
 * Hosts page navigation and pairs each page with a view model by convention. When the content
 * changes, the old page's view model is disposed if it is IDisposable. The new page gets an
 * instance of the type named by the page's string form plus "Model", constructed with the service
 * container. Keyboard gestures for refresh, back and forward are removed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.Services;

namespace RENTEREN.LicenseManager.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    internal partial class MainWindow : NavigationWindow
    {
        private readonly IServiceContainer _container;

        public MainWindow(IServiceContainer container)
        {
            this.InitializeComponent();
            _container = container.NotNull();

            // NavigationCommands are static, so clearing these gestures affects every navigation
            // surface in the process.
            NavigationCommands.Refresh.InputGestures.Clear();
            NavigationCommands.BrowseBack.InputGestures.Clear();
            NavigationCommands.BrowseForward.InputGestures.Clear();
        }

        protected override void OnContentChanged(Object oldContent, Object newContent)
        {
            var oldElement = oldContent as FrameworkElement;
            if (oldElement is not null)
            {
                var disposable = oldElement.DataContext as IDisposable;
                if (disposable is not null)
                {
                    disposable.Dispose();
                    oldElement.DataContext = null;
                }
            }

            var newElement = newContent as FrameworkElement;
            if (newElement is not null)
            {
                newElement.DataContext = Activator.CreateInstance(Type.GetType($"{newContent}Model"), _container);
            }

            base.OnContentChanged(oldContent, newContent);
        }
    }
}
