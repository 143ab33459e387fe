/*
 * Code-behind for the activation page that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate
{
    public partial class ActivateView : Page
    {
        public ActivateView()
        {
            this.InitializeComponent();
        }
    }
}
