using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate
{
    /// <summary>
    /// Interaction logic for DeactivateView.xaml
    /// </summary>
    public partial class DeactivateView : Page
    {
        /// <summary>
        /// Loads the XAML-defined layout. No page state lives here.
        /// </summary>
        public DeactivateView()
        {
            InitializeComponent();
        }
    }
}
