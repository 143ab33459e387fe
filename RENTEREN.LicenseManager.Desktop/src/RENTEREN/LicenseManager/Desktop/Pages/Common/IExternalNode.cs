/*
 * Describes one external node in a tree: it has a parent and children, a node type, a host ID, and
 * an IP address alongside four settable octet strings, plus a license, version and activation ID.
 * Commands cover adding, creating, deleting and fetching, with separate statuses for delete, fetch
 * and the node itself. The node also handles license infos and other nodes, reports data errors
 * through IDataErrorInfo, and can refresh or update its error and fetch-error state.
 */
using AboutBox;
using CommunityToolkit.Mvvm.Input;
using JaldeMex.BrandIdentity.Controls.StatusControl;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RENTEREN.LicenseManager.Desktop.Pages.Common {
	internal interface IExternalNode: IHandler<ILicenseInfo>, IDataErrorInfo, IDisposable {
		String ActivationID { get; }
		RelayCommand AddCommand { get; }
		IEnumerable<IExternalNode> Children { get; }
		RelayCommand CreateCommand { get; }
		ICommand DeleteCommand { get; }
		ControlStatus DeleteStatus { get; set; }
		ICommand FetchCancelCommand { get; }
		AsyncRelayCommand FetchCommand { get; }
		ControlStatus FetchStatus { get; set; }
		Boolean HasError { get; }
		HostID HostID { get; }
		IPAddress IPAddress { get; }
		ILicenseBase License { get; }
		ObservableCollection<IMenuItemViewModel> MenuItems { get; }
		String Name { get; }
		String Octet1 { get; set; }
		String Octet2 { get; set; }
		String Octet3 { get; set; }
		String Octet4 { get; set; }
		IExternalNode Parent { get; }
		ControlStatus Status { get; set; }
		ExternalNodeType Type { get; }
		String Version { get; }
		void AddChild( IExternalNode node );
		Task FetchAsync( CancellationToken cancellationToken = default );
		Task FetchAsync();
		void Handle( IExternalNode node );
		void Refresh();
		void UpdateErrorState();
		void UpdateFetchErrors();
	}
}
