/*
 * Code-behind for the page that creates an offline activation request; it only loads its markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Offline.CreateRequest;

/// <summary>
///     CreateActivateRequestView.xaml 的交互逻辑
/// </summary>
public partial class CreateActivateRequestView : Page
{
    public CreateActivateRequestView()
    {
        InitializeComponent();
    }
}
