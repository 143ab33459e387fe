/*
 * Code-behind for the software deactivation page; its constructor only builds its XAML-declared
 * controls.
 */
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Pages.Deactivate.Software
{
    /// <summary>
    /// DeactivateSoftwareView.xaml の相互作用ロジック
    /// </summary>
    public partial class DeactivateSoftwareView : Page
    {
        public DeactivateSoftwareView()
        {
            InitializeComponent();
        }
    }
}
