/*
 * Code-behind for the Ethernet deactivation page; it only loads the page's XAML layout.
 */
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate.Hardware.Ethernet
{
    public partial class DeactivateEthernetView : Page
    {
        public DeactivateEthernetView()
        {
            this.InitializeComponent();
        }
    }
}
