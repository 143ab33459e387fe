/*
 * Code-behind for the activation page; its constructor only builds the controls declared in the
 * page's XAML.
 */
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Pages.Activate
{
    /// <summary>
    /// ActivateView.xaml の相互作用ロジック
    /// </summary>
    public partial class ActivateView : Page
    {
        public ActivateView()
        {
            InitializeComponent();
        }
    }
}
