/*
 * Public service contract for licensing. It is initialized from a storage path string and raw
 * identity bytes, activates, checks or deactivates licenses by ActivationID, refreshes through
 * RefreshTSAsync, and exposes licenses, server availability and its IDataStorage.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using RENTEREN.LicenseManager.License.DataStorage;
using RENTEREN.LicenseManager.License.Messages;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.License.Primitives;

namespace RENTEREN.LicenseManager.License.Services
{
    public interface ILicenseService : IDisposable
    {
        #region Public Properties

        IDataStorage DataStorage { get; }

        bool IsLicenseServerAvailable { get; }

        IEnumerable<ILicense> Licenses { get; }

        #endregion Public Properties

        #region Public Methods

        Task<ILicenseResponse> ActivateAsync(ActivationID activationID);

        Task<Boolean> RefreshTSAsync();

        Task<ILicenseResponse> CheckAsync(ActivationID activationID);

        Task<ILicenseResponse> DeactivateAsync(ActivationID activationID);

        /// <summary>
        /// Takes a plain string and a byte array, whereas the component's InitializeAsync takes
        /// TrustedStoragePath and IdentityData.
        /// </summary>
        Task<Boolean> InitializeAsync(string storage, byte[] identity);
        #endregion Public Methods
    }
}
