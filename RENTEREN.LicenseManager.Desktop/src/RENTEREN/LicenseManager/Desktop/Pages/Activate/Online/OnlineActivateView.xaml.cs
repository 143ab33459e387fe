/*
 * Code-behind for a WPF page whose constructor only loads the page's XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Online
{
    public partial class OnlineActivateView : Page
    {
        public OnlineActivateView()
        {
            this.InitializeComponent();
        }
    }
}
