using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Save
{
    /// <summary>
    /// Interaction logic for SaveView.xaml
    /// </summary>
    public partial class SaveView : Page
    {
        /// <summary>
        /// Loads the XAML-defined layout. No page state lives here.
        /// </summary>
        public SaveView()
        {
            InitializeComponent();
        }
    }
}
