/*
 * Code-behind for the Ethernet activation page; it only loads the XAML.
 */
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware.Ethernet;

public partial class ActivateEthernetView : Page
{
    public ActivateEthernetView()
    {
        InitializeComponent();
    }
}
