// Stand-in for the brand UI library's about box, which is not part of this source.
using System.Windows;

namespace JaldeMex.BrandIdentity.AboutBox
{
    public partial class AboutDialog : Window
    {
        public AboutDialog()
        {
            InitializeComponent();
        }

        public void SetModel(AboutViewModel model)
        {
            DataContext = model;
        }
    }
}
