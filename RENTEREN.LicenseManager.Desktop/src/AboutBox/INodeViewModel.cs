using CommunityToolkit.Mvvm.Input;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Desktop.Pages.Common;
using System;
using System.Net;

namespace AboutBox {
	/// <summary>
	/// View model of a node, with commands for adding, fetching and removing children; disposable.
	/// </summary>
	internal interface INodeViewModel : IDisposable {
		bool CanAdd { get; }
		RelayCommand DoExecuteCancelCommand { get; }
		AsyncRelayCommand FetchAllCommand { get; }
		AsyncRelayCommand DoExecuteCommand { get; }
		ControlStatus Status { get; set; }
		void AddChild( IExternalNode node );
		IPAddress Address();
		void RemoveChild( IExternalNode node );
		void Refresh();
		/// <summary>
		/// Checks that the child has an address that is neither this machine's nor another node's.
		/// </summary>
		bool HasValidUniqueAddress( IExternalNode node );
		void ValidationPerformed();
	}
}
