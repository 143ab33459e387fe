/*
 * Describes a USB node: it handles license infos, reports data errors through IDataErrorInfo,
 * exposes activation and device IDs, an error flag and a settable status, and runs cancellable
 * asynchronous handling.
 */
using AboutBox;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace RENTEREN.LicenseManager.Desktop.Pages.Activate.Hardware.USB {
	internal interface IUSBExternalNode: IHandler<ILicenseInfo>, IDataErrorInfo, IDisposable {
		ActivationID ActivationID { get; }
		HostID DeviceID { get; }
		Boolean HasError { get; }
		ControlStatus Status { get; set; }
		Task Handle( CancellationToken cancellationToken = default );
	}
}
