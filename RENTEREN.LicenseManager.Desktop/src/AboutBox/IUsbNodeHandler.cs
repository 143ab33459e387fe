using RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware.USB;
using System;

namespace AboutBox {
	/// <summary>
	/// Attaches to a single USB node at a time; Detach releases it.
	/// </summary>
	internal interface IUsbNodeHandler : IDisposable {
		void Attach( IUSBExternalNode node );
		void Detach();
	}
}
