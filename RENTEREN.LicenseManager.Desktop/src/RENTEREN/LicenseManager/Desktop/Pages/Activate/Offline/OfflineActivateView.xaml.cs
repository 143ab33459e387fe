/*
 * Code-behind for the offline activation page; it only loads its markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Offline;

/// <summary>
///     OfflineActivateView.xaml 的交互逻辑
/// </summary>
public partial class OfflineActivateView : Page
{
    public OfflineActivateView()
    {
        InitializeComponent();
    }
}
