/*
 * Defines the license operations over a host: reading licenses, license infos, the host ID, the
 * connection flag, and the activation IDs held as activating or deactivating. Activation and
 * deactivation run either in one call or as request byte arrays that are created, sent for
 * response bytes, and loaded back by activation ID. Proxy variants build response bytes for a
 * given host ID and a set of activation IDs. License infos can be saved or deleted, pending
 * activation IDs removed, and changes committed or refreshed, each reporting success as a Boolean.
 */
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AboutBox {
	internal interface ILicenseService {
		IEnumerable<ILicense> Licenses();
		IEnumerable<ActivationID> ActivatingActivationIds();
		IEnumerable<ActivationID> DeactivatingActivationIds();
		HostID HostId { get; }
		bool IsConnected { get; }
		IEnumerable<ILicenseInfo> LicenseInfos();
		Task<ILicense> Activate( ActivationID activationId );
		/// <summary>
		/// Creates, through the proxy, the activation response for a host as a byte array.
		/// </summary>
		Task<byte[]> CreateProxyActivateResponse( HostID hostId, IEnumerable<ActivationID> activationIds );
		Task<byte[]> CreateActivateRequest( ActivationID activationId );
		Task<byte[]> CreateDeactivateRequest( ActivationID activationId );
		Task<ILicense> Deactivate( ILicense license );
		Task<byte[]> CreateProxyDeactivateResponse( HostID hostId, IEnumerable<ActivationID> activationIds );
		Task<bool> Refresh();
		Task<ILicenseInfo> GetLicenseInfo( ActivationID activationId );
		Task<ILicense> LoadActivateResponse( ActivationID activationId, byte[] data );
		Task<bool> LoadDeactivateResponse( ActivationID activationId, byte[] data );
		Task<bool> RemoveActivatingActivationId( ActivationID activationId );
		Task<bool> DeleteLicenseInfo( ILicenseInfo licenseInfo );
		Task<bool> RemoveDeactivatingActivationId( ActivationID activationId );
		Task<bool> SaveLicenseInfo( ILicenseInfo licenseInfo );
		/// <summary>
		/// Both request senders take and return raw byte arrays.
		/// </summary>
		Task<byte[]> SendActivateRequest( byte[] request );
		Task<byte[]> SendDeactivateRequest( byte[] request );
		Task<bool> CommitChanges();
	}
}
