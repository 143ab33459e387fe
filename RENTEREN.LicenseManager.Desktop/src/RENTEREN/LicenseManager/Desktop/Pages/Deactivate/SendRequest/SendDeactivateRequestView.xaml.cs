using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate.SendRequest;

/// <summary>
/// Interaction logic for SendDeactivateRequestView.xaml
/// </summary>
public partial class SendDeactivateRequestView : Page
{
    /// <summary>
    /// The page holds no code of its own; its behavior comes from the markup.
    /// </summary>
    public SendDeactivateRequestView()
    {
        InitializeComponent();
    }
}
