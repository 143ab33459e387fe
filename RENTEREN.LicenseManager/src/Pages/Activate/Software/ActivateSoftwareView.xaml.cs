/*
 * Code-behind for the software activation page; its constructor only builds the controls declared
 * in its XAML.
 */
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Pages.Activate.Software
{
    /// <summary>
    /// ActivateSoftwareView.xaml の相互作用ロジック
    /// </summary>
    public partial class ActivateSoftwareView : Page
    {
        public ActivateSoftwareView()
        {
            InitializeComponent();
        }
    }
}
