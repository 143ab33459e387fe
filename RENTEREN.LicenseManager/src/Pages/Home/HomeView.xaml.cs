using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Pages.Home
{
    /// <summary>
    /// Interaction logic for HomeView.xaml
    /// </summary>
    public partial class HomeView : Page
    {
        /// <summary>
        /// MainWindow pairs this page with a HomeViewModel by type name.
        /// </summary>
        public HomeView()
        {
            this.InitializeComponent();
        }
    }
}
