using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Pages.Save
{
    /// <summary>
    /// Interaction logic for SaveView.xaml
    /// </summary>
    public partial class SaveView : Page
    {
        /// <summary>
        /// MainWindow pairs this page with SaveViewModel by type name.
        /// </summary>
        public SaveView()
        {
            this.InitializeComponent();
        }
    }
}
