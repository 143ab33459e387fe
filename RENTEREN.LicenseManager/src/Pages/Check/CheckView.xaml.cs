/*
 * Code-behind for the license check page; its constructor only loads its XAML-declared controls.
 */
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Pages.Check
{
    /// <summary>
    /// CheckView.xaml の相互作用ロジック
    /// </summary>
    public partial class CheckView : Page
    {
        public CheckView()
        {
            InitializeComponent();
        }
    }
}
