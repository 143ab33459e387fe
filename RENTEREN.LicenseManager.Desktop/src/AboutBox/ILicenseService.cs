using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AboutBox {
	/// <summary>
	/// Licence operations for one host, exposing the licence lists, connection state and
	/// asynchronous actions on them.
	/// </summary>
	internal interface ILicenseService {
		IEnumerable<ILicense> Licenses();
		IEnumerable<ActivationID> ActivationIds();
		IEnumerable<ActivationID> InstalledActivationIds();
		HostID HostId { get; }
		bool IsConnected { get; }
		IEnumerable<ILicenseInfo> LicenseInfos();
		Task<ILicense> GetLicense( ActivationID activationId );
		/// <summary>
		/// Exports the given activations for a host as a byte array.
		/// </summary>
		Task<byte[]> ExportLicenses( HostID hostId, IEnumerable<ActivationID> activationIds );
		Task<byte[]> ExportLicense( ActivationID activationId );
		Task<byte[]> ExportLicenseBackup( ActivationID activationId );
		Task<ILicense> ImportLicense( ILicense license );
		Task<byte[]> ExportHostLicenses( HostID hostId, IEnumerable<ActivationID> activationIds );
		/// <summary>
		/// The task result reports whether the refresh succeeded.
		/// </summary>
		Task<bool> Refresh();
		Task<ILicenseInfo> GetLicenseInfo( ActivationID activationId );
		Task<ILicense> ActivateLicense( ActivationID activationId, byte[] data );
		Task<bool> ValidateLicense( ActivationID activationId, byte[] data );
		Task<bool> RemoveLicense( ActivationID activationId );
		Task<bool> DeleteLicenseInfo( ILicenseInfo licenseInfo );
		Task<bool> CanActivate( ActivationID activationId );
		Task<bool> CanDelete( ILicenseInfo licenseInfo );
		/// <summary>
		/// Request and response handling both take and return raw byte arrays.
		/// </summary>
		Task<byte[]> ProcessRequest( byte[] request );
		Task<byte[]> ProcessResponse( byte[] response );
		/// <summary>
		/// The task result reports whether pending changes were committed.
		/// </summary>
		Task<bool> CommitChanges();
	}
}
