/*
 * Code-behind for the deactivation page; its constructor only builds the controls declared in its
 * XAML.
 */
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Pages.Deactivate
{
    /// <summary>
    /// DeactivateView.xaml の相互作用ロジック
    /// </summary>
    public partial class DeactivateView : Page
    {
        public DeactivateView()
        {
            InitializeComponent();
        }
    }
}
