/*
 * Internal contract for the component that activates, deactivates and queries licenses by
 * ActivationID, saves and deletes licenses, and reports whether the license server can be reached.
 * It raises separate change events for its data store and its license collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;

using RENTEREN.LicenseManager.License.Primitives;
using RENTEREN.LicenseManager.License.Messages;
using RENTEREN.LicenseManager.License.Models;

namespace RENTEREN.LicenseManager.License.Component
{
    internal interface ILicenseComponent : IDisposable
    {
        #region Public Events

        event NotifyCollectionChangedEventHandler DataStoreCollectionChanged;

        event NotifyCollectionChangedEventHandler LicenseCollectionChanged;

        #endregion Public Events

        #region Public Properties

        bool IsLicenseServerAvailable { get; }

        #endregion Public Properties

        #region Public Methods

        void Delete(ILicense license);

        Task<IEnumerable<ILicense>> GetActivatedLicensesAsync();

        Task<IEnumerable<ILicense>> GetSavedLicensesAsync();

        /// <summary>
        /// Takes the typed TrustedStoragePath and IdentityData and reports success as a Boolean.
        /// </summary>
        Task<Boolean> InitializeAsync(TrustedStoragePath storage, IdentityData identity);

        Task<ILicenseResponse> RequestActivateLicenseAsync(ActivationID activationID);

        /// <summary>
        /// Unlike the other requests, takes no ActivationID and returns only a Boolean.
        /// </summary>
        Task<Boolean> RequestTSActivateLicenseAsync();

        Task<ILicenseResponse> RequestDeactivateLicenseAsync(ActivationID activationID);

        Task<ILicenseResponse> RequestLicenseInfoAsync(ActivationID activationID);

        void Save(ILicense license);

        #endregion Public Methods
    }
}
