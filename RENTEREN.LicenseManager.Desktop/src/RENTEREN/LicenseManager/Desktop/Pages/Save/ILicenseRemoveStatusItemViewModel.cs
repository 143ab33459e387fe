/*
 * Commands for an item's removal: request, cancel and an asynchronous remove, alongside a settable
 * remove status.
 */
using CommunityToolkit.Mvvm.Input;
using JaldeMex.BrandIdentity.Controls.StatusControl;

namespace RENTEREN.LicenseManager.Desktop.Pages.Save {
	internal interface ILicenseRemoveStatusItemViewModel {
		RelayCommand CancelCommand { get; }
		AsyncRelayCommand RemoveCommand { get; }
		ControlStatus RemoveStatus { get; set; }
		RelayCommand RequestCommand { get; }
	}
}
