/*
 * Code-behind for the hardware activation page; its constructor only loads the page's XAML markup
 * through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware
{
    /// <summary>
    /// ActivateHardwareView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ActivateHardwareView : Page
    {
        public ActivateHardwareView()
        {
            this.InitializeComponent();
        }
    }
}
