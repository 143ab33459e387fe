/*
 * Code-behind for the USB activation page; its constructor only loads the page defined in XAML
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware.USB
{
    /// <summary>
    /// ActivateUSBView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ActivateUSBView :
        Page
    {
        #region Constructors

        public ActivateUSBView()
        {
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
