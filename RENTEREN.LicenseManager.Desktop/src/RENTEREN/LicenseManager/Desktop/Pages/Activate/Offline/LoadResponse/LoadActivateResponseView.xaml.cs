/*
 * Code-behind for the page that loads an offline activation response; it only loads its markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Offline.LoadResponse;

/// <summary>
///     LoadActivateResponseView.xaml 的交互逻辑
/// </summary>
public partial class LoadActivateResponseView : Page
{
    public LoadActivateResponseView()
    {
        InitializeComponent();
    }
}
