/*
 * Code-behind for the software activation page that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Software
{
    public partial class ActivateSoftwareView : Page
    {
        public ActivateSoftwareView()
        {
            this.InitializeComponent();
        }
    }
}
