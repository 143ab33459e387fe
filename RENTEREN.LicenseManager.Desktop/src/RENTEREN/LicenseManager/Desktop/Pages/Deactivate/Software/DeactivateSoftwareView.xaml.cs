/*
 * Code-behind for the software deactivation page; it only loads the content defined in its XAML.
 */
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate.Software
{
    /// <summary>
    /// Interaction logic for DeactivateSoftwareView.xaml
    /// </summary>
    public partial class DeactivateSoftwareView : Page
    {
        public DeactivateSoftwareView()
        {
            InitializeComponent();
        }
    }
}
