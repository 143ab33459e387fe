using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Home
{
    /// <summary>
    /// Interaction logic for HomeView.xaml
    /// </summary>
    public partial class HomeView : Page
    {
        /// <summary>
        /// Loads the XAML-defined layout. No page state lives here.
        /// </summary>
        public HomeView()
        {
            InitializeComponent();
        }
    }
}
