/*
 * Code-behind for a WPF page whose constructor only loads the page's XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.SendRequest
{
    public partial class SendActivateRequestView : Page
    {
        public SendActivateRequestView()
        {
            this.InitializeComponent();
        }
    }
}
