using RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware.USB;
using System;

namespace AboutBox {
	/// <summary>
	/// Takes a USB node off the page (Remove) and hears when a node's state changes (NodeChanged).
	/// </summary>
	internal interface IUsbNodeHandler : IDisposable {
		void Remove( IUSBExternalNode node );
		void NodeChanged();
	}
}
