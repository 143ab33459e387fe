/*
 * Code-behind for a WPF page that does nothing beyond loading its XAML markup through the
 * generated InitializeComponent call.
 */
using System.Windows;
using System.Windows.Controls;
using RENTEREN.LicenseManager.Desktop.Properties;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Offline;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate.Online;

/// <summary>
/// Interaction logic for OnlineDeactivateView.xaml
/// </summary>
public partial class OnlineDeactivateView : Page
{
    public OnlineDeactivateView()
    {
        InitializeComponent();
    }
}
