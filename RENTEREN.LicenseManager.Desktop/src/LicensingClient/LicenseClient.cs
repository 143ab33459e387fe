using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RENTEREN.LicenseManager.Licensing;
using RENTEREN.LicenseManager.Licensing.Validation;
using RENTEREN.LicenseManager.Licensing.DataTypes;
using System.ComponentModel;
using AboutBox;

namespace LicensingClient
{
    /// <summary>
    /// Wraps the license component and keeps two in-memory caches, Licenses and LicenseInfos, that
    /// CommitChanges rebuilds from the core and its storage.
    /// </summary>
    internal sealed class LicenseClient : ILicenseService
    {
        ///////////////////////////////////////////////////////////////////////////////////////////////////////
        #region Fields
        ///////////////////////////////////////////////////////////////////////////////////////////////////////
        private readonly ILicenseComponent Core;
        /// <summary>
        /// Filled by activation, CommitChanges and response loading. Entries are removed on
        /// deactivation.
        /// </summary>
        private readonly IList<ILicense> _Licenses = new List<ILicense>();
        /// <summary>
        /// Holds info only for IDs saved in storage or refreshed by inquiry.
        /// </summary>
        private readonly IList<ILicenseInfo> _InquiredLicenses = new List<ILicenseInfo>();
        #endregion

        ///////////////////////////////////////////////////////////////////////////////////////////////////////
        #region Constructors and Destructor
        ///////////////////////////////////////////////////////////////////////////////////////////////////////
        public LicenseClient(ILicenseComponent aCore)
        {
            // A null core is rejected here, so every member can use Core without checking.
            Core = aCore.ThrowIfNull(nameof(aCore));
        }
        #endregion

        ///////////////////////////////////////////////////////////////////////////////////////////////////////
        #region Properties
        ///////////////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Returns an enumeration of all activated licenses.
        /// </summary>
        public IEnumerable<ILicense> Licenses() => _Licenses;
        /// <summary>
        /// Returns an enumeration of all possibly unsuccessfully activated licenses. Sample: Internet connection died during activation...
        /// </summary>
        public IEnumerable<ActivationID> ActivatingActivationIds() => Core.PrivateDataStorage.ActivatingActivationIDs;
        /// <summary>
        /// Returns an enumeration of all possibly unsuccessfully deactivated licenses. Sample: Internet connection died during deactivation...
        /// </summary>
        public IEnumerable<ActivationID> DeactivatingActivationIds() => Core.PrivateDataStorage.DeactivatingActivationIDs;
        /// <summary>
        /// Returns the host ID of the device.
        /// </summary>
        public HostID HostId => Core.HostID;
        /// <summary>
        /// Returns <c>true</c> if session mode is enabled, else <c>false</c>.
        /// </summary>
        public bool IsConnected { get; private set; } = false;
        /// <summary>
        /// Returns an enumeration of all past inquired licenses.
        /// </summary>
        public IEnumerable<ILicenseInfo> LicenseInfos() => _InquiredLicenses;

        #endregion

        ///////////////////////////////////////////////////////////////////////////////////////////////////////
        #region Methods
        ///////////////////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Tries to activate a license and applies its information to the device.
        /// </summary>
        /// <param name="anActivationID">The activation ID of the license.</param>
        /// <returns>The fresh activated license, or <c>null</c> if the activation failed.</returns>
        public async Task<ILicense> Activate(ActivationID anActivationID)
        {
            anActivationID.ThrowIfNull(nameof(anActivationID));

            // The core call is synchronous, so it runs on the thread pool to keep the caller
            // responsive.
            ILicense aLicense = await Task.Run(() => Core.LicenseManager.Activate(anActivationID));
            if (aLicense != null)
            {
                // The Contains check keeps Licenses free of duplicates when the same license is
                // activated again.
                if (!_Licenses.Contains(aLicense))
                    _Licenses.Add(aLicense);

                // Refreshes the cached info for this activation. The inquiry result is not checked
                // and does not affect the returned license.
                await this.GetLicenseInfo(anActivationID);
            }
            return aLicense;
        }
        /// <summary>
        /// Creates an activation response using an device agnostic license server proxy.
        /// </summary>
        /// <param name="aHostID">The host ID that is used to specify the target system.</param>
        /// <param name="aList">The list of activation IDs to create the response for.</param>
        /// <returns>The serialized activation response.</returns>
        public Task<byte[]> CreateProxyActivateResponse(HostID aHostID, IEnumerable<ActivationID> aList)
        {
            aHostID.ThrowIfNull(nameof(aHostID));
            aList.ThrowIfNull(nameof(aList));

            // Builds a response for another device through the proxy. Neither the local caches nor
            // the pending lists are touched.
            return Task.Run(() => Core.Proxy.Activate(aHostID, aList));
        }
        /// <summary>
        /// Creates an activation request for a license and marks the license as pending activation.
        /// </summary>
        /// <param name="anActivationID">The activation ID of the license.</param>
        /// <returns>The serialized activation request, or <c>null</c> if it could not be created.</returns>
        public async Task<byte[]> CreateActivateRequest(ActivationID anActivationID)
        {
            anActivationID.ThrowIfNull(nameof(anActivationID));

            byte[] aRequest = await Task.Run(() => Core.LicenseManager.CreateActivateRequest(anActivationID));
            if (aRequest != null)
            {
                // The ID is marked as pending activation only once a request exists. A null
                // request leaves storage unchanged.
                Core.PrivateDataStorage.SaveActivatingActivationID(anActivationID);
            }
            return aRequest;
        }
        /// <summary>
        /// Creates a deactivation request for a license and marks the license as pending deactivation.
        /// </summary>
        /// <param name="anActivationID">The activation ID of the license.</param>
        /// <returns>The serialized deactivation request, or <c>null</c> if it could not be created.</returns>
        public async Task<byte[]> CreateDeactivateRequest(ActivationID anActivationID)
        {
            anActivationID.ThrowIfNull(nameof(anActivationID));

            byte[] aRequest = await Task.Run(() => Core.LicenseManager.CreateDeactivateRequest(anActivationID));
            if (aRequest != null)
            {
                // The ID is marked as pending deactivation only once a request exists. A null
                // request leaves storage unchanged.
                Core.PrivateDataStorage.SaveDeactivatingActivationID(anActivationID);
            }
            return aRequest;
        }
        /// <summary>
        /// Tries to deactivate a license and setups the default information of the license to the device.
        /// </summary>
        /// <param name="aLicense">The license to deactivate.</param>
        /// <returns>The deactivated license, or <c>null</c> if the deactivation failed.</returns>
        public async Task<ILicense> Deactivate(ILicense aLicense)
        {
            aLicense.ThrowIfNull(nameof(aLicense));

            ILicense aResultingLicense = null;
            if (await Task.Run(() => Core.LicenseManager.Deactivate(aLicense.ActivationID)))
            {
                // Removal happens only after the core reports a successful deactivation.
                if (_Licenses.Contains(aLicense))
                    _Licenses.Remove(aLicense);
                aResultingLicense = aLicense;
                // Refreshes the cached info after deactivation. The license has already been
                // removed from Licenses at this point.
                await this.GetLicenseInfo(aLicense.ActivationID);
            }
            return aResultingLicense;
        }
        /// <summary>
        /// Creates a deactivation response using an device agnostic license server proxy.
        /// </summary>
        /// <param name="aHostID">The host ID that is used to specify the target system.</param>
        /// <param name="aList">The list of activation IDs to create the response for.</param>
        /// <returns>The serialized deactivation response.</returns>
        public Task<byte[]> CreateProxyDeactivateResponse(HostID aHostID, IEnumerable<ActivationID> aList)
        {
            aHostID.ThrowIfNull(nameof(aHostID));
            aList.ThrowIfNull(nameof(aList));

            // Builds a deactivation response for another device. No local state of this client
            // changes.
            return Task.Run(() => Core.Proxy.Deactivate(aHostID, aList));
        }
        /// <summary>
        /// Tries to initialize the license component with the locally stored license information archive.
        /// </summary>
        /// <returns><c>true</c> if the operation succeeded, else <c>false</c>.</returns>
        public Task<bool> Refresh()
        {
            // Initialisation only reloads the core. The caches here are not rebuilt until
            // CommitChanges runs.
            return Task.Run(() => Core.Initialize());
        }
        /// <summary>
        /// Loads an activation response combining it with the pending activation and creates the license.
        /// </summary>
        /// <param name="anActivationID">The activation ID of the pending activation.</param>
        /// <param name="anActivationResponse">The raw activation response to load.</param>
        /// <returns>The fresh activated license, or <c>null</c> if the activation failed.</returns>
        public async Task<ILicense> LoadActivateResponse(ActivationID anActivationID, byte[] anActivationResponse)
        {
            anActivationID.ThrowIfNull(nameof(anActivationID));
            anActivationResponse.ThrowIfNull(nameof(anActivationResponse));

            ILicense aLicense = null;
            // A response is loaded only while no deactivation is pending and this ID is among the
            // pending activations. Otherwise the core is never called and null is returned.
            if (!DeactivatingActivationIds().Any() && ActivatingActivationIds().Any(o => o == anActivationID))
            {
                aLicense = await Task.Run(() => Core.LicenseManager.LoadActivateResponse(anActivationID, anActivationResponse));
                if (aLicense != null)
                {
                    // The Contains check keeps Licenses free of duplicates when a response is
                    // loaded for a license already present.
                    if (!_Licenses.Contains(aLicense))
                        _Licenses.Add(aLicense);
                    // The pending mark is cleared only after a license was created. A failed load
                    // keeps the ID pending so it can be retried.
                    Core.PrivateDataStorage.RemoveActivatingActivationID(anActivationID);
                }
            }
            return aLicense;
        }
        /// <summary>
        /// Loads a deactivation response combining it with the pending deactivation and removes the license.
        /// </summary>
        /// <param name="anActivationID">The activation ID of the pending deactivation.</param>
        /// <param name="aDeactivationResponse">The raw deactivation response to load.</param>
        /// <returns><c>true</c> if the operation succeeded, else <c>false</c>.</returns>
        public async Task<bool> LoadDeactivateResponse(ActivationID anActivationID, byte[] aDeactivationResponse)
        {
            anActivationID.ThrowIfNull(nameof(anActivationID));
            aDeactivationResponse.ThrowIfNull(nameof(aDeactivationResponse));

            bool aResult = false;
            // Only IDs marked as pending deactivation are accepted. Any other ID returns false
            // without calling the core.
            if (DeactivatingActivationIds().Any(o => o == anActivationID))
            {
                aResult = await Task.Run(() => Core.LicenseManager.LoadDeactivateResponse(anActivationID, aDeactivationResponse));
                if (aResult)
                {
                    // The license is found by activation ID because no license object is passed
                    // in. A missing entry is tolerated.
                    ILicense aLicense = _Licenses.FirstOrDefault(o => o.ActivationID == anActivationID);
                    if (aLicense != null)
                        _Licenses.Remove(aLicense);
                    // The pending mark is cleared only after the response was loaded successfully.
                    Core.PrivateDataStorage.RemoveDeactivatingActivationID(anActivationID);
                }
            }
            return aResult;
        }
        /// <summary>
        /// Tries to remove a pending-activation license from the local license storage.
        /// </summary>
        /// <param name="anActivationID">The activation ID of the license.</param>
        /// <returns><c>true</c> if the operation succeeded, else <c>false</c>.</returns>
        public async Task<bool> RemoveActivatingActivationId(ActivationID anActivationID)
        {
            anActivationID.ThrowIfNull(nameof(anActivationID));

            // Only clears the pending-activation mark. Licenses and the info cache are left as
            // they are.
            return await Task.Run(() =>  Core.PrivateDataStorage.RemoveActivatingActivationID(anActivationID));
        }
        /// <summary>
        /// Tries to delete a license locally.
        /// </summary>
        /// <param name="aLicenseInfo">The license information of the license to delete.</param>
        /// <returns><c>true</c> if the operation succeeded, else <c>false</c>.</returns>
        public Task<bool> DeleteLicenseInfo(ILicenseInfo aLicenseInfo)
        {
            aLicenseInfo.ThrowIfNull(nameof(aLicenseInfo));

            Task<bool> aTask = Task.Run(() =>
            {
                bool aResult = Core.PrivateDataStorage.Remove(aLicenseInfo.ActivationID);
                // The cache changes only when removal from storage succeeded, so cache and storage
                // move together.
                if (aResult && _InquiredLicenses.Contains(aLicenseInfo))
                {
                    _InquiredLicenses.Remove(aLicenseInfo);
                }
                return aResult;
            });
            return aTask;
        }
        /// <summary>
        /// Tries to remove a pending-deactivation license from the local license storage.
        /// </summary>
        /// <param name="anActivationID">The activation ID of the license.</param>
        /// <returns><c>true</c> if the operation succeeded, else <c>false</c>.</returns>
        public async Task<bool> RemoveDeactivatingActivationId(ActivationID anActivationID)
        {
            anActivationID.ThrowIfNull(nameof(anActivationID));

            // Only clears the pending-deactivation mark. No cached license changes.
            return await Task.Run(() => Core.PrivateDataStorage.RemoveDeactivatingActivationID(anActivationID));
        }
        /// <summary>
        /// Tries to save the initialized license information to the local license storage.
        /// </summary>
        /// <param name="aLicenseInfo">The license information of the license to store.</param>
        /// <returns><c>true</c> if the operation succeeded, else <c>false</c>.</returns>
        public Task<bool> SaveLicenseInfo(ILicenseInfo aLicenseInfo)
        {
            aLicenseInfo.ThrowIfNull(nameof(aLicenseInfo));

            Task<bool> aTask = Task.Run(() =>
            {
                bool aResult = Core.PrivateDataStorage.Save(aLicenseInfo.ActivationID);
                // The cache is only added to after a successful save. The Contains check stops
                // duplicates when the same info is saved twice.
                if (aResult && !_InquiredLicenses.Contains(aLicenseInfo))
                {
                    _InquiredLicenses.Add(aLicenseInfo);
                }
                return aResult;
            });
            return aTask;
        }
        /// <summary>
        /// Sends a serialized activation request to the license server.
        /// </summary>
        /// <param name="aRequest">The serialized activation request.</param>
        /// <returns>The serialized activation response.</returns>
        public async Task<byte[]> SendActivateRequest(byte[] aRequest)
        {
            aRequest.ThrowIfNull(nameof(aRequest));

            // Sends the request online and returns the server's raw response. Local state is not
            // changed.
            return await Task.Run(() => Core.LicenseManager.SendActivateRequest(aRequest));
        }
        /// <summary>
        /// Sends a serialized deactivation request to the license server.
        /// </summary>
        /// <param name="aRequest">The serialized deactivation request.</param>
        /// <returns>The serialized deactivation response.</returns>
        public async Task<byte[]> SendDeactivateRequest(byte[] aRequest)
        {
            aRequest.ThrowIfNull(nameof(aRequest));

            // Sends the request online and returns the server's raw response. Local state is not
            // changed.
            return await Task.Run(() => Core.LicenseManager.SendDeactivateRequest(aRequest));
        }
        /// <summary>
        /// Inquires the current information of a license and refreshes the cached entry.
        /// </summary>
        /// <param name="anActivationID">The activation ID of the license.</param>
        /// <returns>The license information, or <c>null</c> if the inquiry failed.</returns>
        public async Task<ILicenseInfo> GetLicenseInfo(ActivationID anActivationID)
        {
            anActivationID.ThrowIfNull(nameof(anActivationID));

            // InquireAsync is already asynchronous, so it is awaited directly rather than wrapped
            // in Task.Run.
            ILicenseInfo aResult = await Core.LicenseManager.InquireAsync(anActivationID);
            if (aResult != null)
            {
                // This lookup depends on how ILicenseInfo defines equality. A match is replaced at
                // the same index so the cache keeps its order. Info not already cached is returned
                // but not added.
                int aCacheResultIndex = _InquiredLicenses.IndexOf(aResult);
                if (aCacheResultIndex >= 0)
                {
                    _InquiredLicenses.RemoveAt(aCacheResultIndex);
                    _InquiredLicenses.Insert(aCacheResultIndex, aResult);
                }
            }
            return aResult;
        }
        /// <summary>
        /// Synchronizes with the license storage and rebuilds the cached licenses and license information.
        /// </summary>
        /// <returns><c>true</c> if the synchronization succeeded, else <c>false</c>.</returns>
        public async Task<bool> CommitChanges()
        {
            // Both caches are emptied before synchronising. If synchronisation fails, LicenseInfos
            // stays empty, while Licenses is still rebuilt from the core below.
            _Licenses.Clear();
            _InquiredLicenses.Clear();
            bool aResult = await Task.Run(() => Core.Synchronize());
            if (aResult)
            {
                // Inquiries for all stored activation IDs run at the same time. Any inquiry that
                // returns null is dropped, so the cache can hold fewer entries than storage.
                ILicenseInfo[] aInfos = await Task.WhenAll(Core.PrivateDataStorage.ActivationIDs.Select(o => Core.LicenseManager.InquireAsync(o)));
                foreach (ILicenseInfo aInfo in aInfos.Where(o => o != null))
                {
                    _InquiredLicenses.Add(aInfo);
                }
            }
            // This runs whether or not synchronisation succeeded. Licenses with an Undefined tier
            // are never cached.
            foreach (ILicense aLicense in Core.Licenses().Where(o => o.Tier != LicenseTier.Undefined))
            {
                _Licenses.Add(aLicense);
            }
            // IsConnected always mirrors the result of the most recent CommitChanges call.
            IsConnected = aResult;
            return aResult;
        }

        #endregion
    }
}
