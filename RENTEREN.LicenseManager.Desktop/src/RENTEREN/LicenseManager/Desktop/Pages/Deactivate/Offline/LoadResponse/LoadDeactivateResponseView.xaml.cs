/*
 * WPF page code-behind whose constructor only loads the page's XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace RENTEREN.LicenseManager.Desktop.Pages.Deactivate.Offline.LoadResponse
{
	public partial class LoadDeactivateResponseView : Page
	{
		public LoadDeactivateResponseView()
		{
			InitializeComponent();
		}
	}
}
