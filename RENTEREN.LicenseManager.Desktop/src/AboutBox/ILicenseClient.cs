using App.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace AboutBox {
	/// <summary>
	/// Client for licence exchanges with hosts; Start is called before the other operations.
	/// </summary>
	internal interface ILicenseClient : IDisposable {
		void Start();
		/// <summary>
		/// Checks whether the host at the address responds; it can be cancelled.
		/// </summary>
		Task<bool> PingAsync( IPAddress address, CancellationToken cancellationToken = default );
		Task<ILicenseCatalog> GetCatalogAsync();
		Task<IHostResponse> RequestActivationAsync( HostID hostId, IEnumerable<PartNumber> partNumbers );
		Task<IHostResponse> RequestDeactivationAsync( HostID hostId, IEnumerable<PartNumber> partNumbers );
		/// <summary>
		/// Provisioning data and reverting it both pass a token with a raw payload and return a host status.
		/// </summary>
		Task<IHostStatus> ProvisionDataAsync( HexToken token, byte[] data );
		Task<IHostStatus> RevertProvisionDataAsync( HexToken token, byte[] data );
	}
}
