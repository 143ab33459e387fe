/*
 * Code-behind for the license check page; it only loads its markup.
 */
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Check
{
    public partial class CheckView : Page
    {
        public CheckView()
        {
            this.InitializeComponent();
        }
    }
}
