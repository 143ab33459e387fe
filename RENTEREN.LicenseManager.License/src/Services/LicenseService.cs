/*
 * Service for license requests: activate, check and deactivate calls go straight to the licensing
 * component, which answers with a response and reports changed licenses through its license
 * collection event. The handler for that event keeps the service's own license list current and
 * asks the data storage to replace its matching entry. InitializeAsync has to run first to give
 * the component its storage path and identity. RefreshTSAsync then loads activated licenses into
 * the service and saved ones into the storage, but only when the component reports success.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using RENTEREN.LicenseManager.License.Component;
using RENTEREN.LicenseManager.License.DataStorage;
using RENTEREN.LicenseManager.License.Extensions;
using RENTEREN.LicenseManager.License.Messages;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.License.Primitives;

namespace RENTEREN.LicenseManager.License.Services
{
    internal sealed class LicenseService : ILicenseService, IDisposable
    {
        /// <summary>
        /// Entries are compared by ActivationID, so an incoming license with the same ID takes the
        /// place of the old one.
        /// </summary>
        private IList<ILicense> _licenses = new List<ILicense>();

        private ILicenseComponent _component;

        private bool _disposedValue;

        private IDataStorage _storage;

        public LicenseService(ILicenseComponent component, IDataStorage storage)
        {
            _component = component.NotNull();
            _component.LicenseCollectionChanged += OnLicenseCollectionChanged;
            _storage = storage.NotNull();
        }

        public IDataStorage DataStorage => _storage;

        public bool IsLicenseServerAvailable => _component.IsLicenseServerAvailable;

        public IEnumerable<ILicense> Licenses => _licenses;

        public Task<ILicenseResponse> ActivateAsync(ActivationID activationID)
        {
            // Only the null check happens here; the response comes from the component.
            return _component.RequestActivateLicenseAsync(activationID.NotNull());
        }

        public async Task<bool> RefreshTSAsync()
        {
            var result = await _component.RequestTSActivateLicenseAsync();

            if (result)
            {
                // Appended without checking for entries already in the list.
                foreach (var license in await _component.GetActivatedLicensesAsync())
                    _licenses.Add(license);

                // The storage loads its saved licenses only after a successful refresh.
                await DataStorage.InitializeAsync();
            }

            return result;
        }

        public Task<ILicenseResponse> CheckAsync(ActivationID activationID)
        {
            return _component.RequestLicenseInfoAsync(activationID.NotNull());
        }
        
        public Task<ILicenseResponse> DeactivateAsync(ActivationID activationID)
        {
            return _component.RequestDeactivateLicenseAsync(activationID.NotNull());
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public async Task<bool> InitializeAsync(string storage, byte[] identity)
        {
            // Both wrappers validate before the component is called, so a null or missing
            // directory, or a null identity, throws instead of returning false.
            return await _component.InitializeAsync(new TrustedStoragePath(storage), new IdentityData(identity));
        }

        void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Unsubscribes before disposing, so the handler cannot run once the component
                    // is gone.
                    _component.LicenseCollectionChanged -= OnLicenseCollectionChanged;
                    _component.Dispose();
                    _storage.Dispose();
                    _component = null;
                    _storage = null;
                }

                _disposedValue = true;
            }
        }

        void OnLicenseCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (var newItem in e.NewItems.OfType<ILicense>())
                        {
                            // Replacing at the same index keeps the list order stable when a known
                            // license is updated.
                            var index = _licenses.IndexOf(newItem);
                            if (index >= 0)
                            {
                                _licenses.RemoveAt(index);
                                _licenses.Insert(index, newItem);
                            }
                            else
                            {
                                _licenses.Add(newItem);
                            }

                            // Update only replaces an equal entry the storage already holds; it
                            // never adds one.
                            DataStorage.Update(newItem);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (var oldItem in e.OldItems.OfType<ILicense>())
                        {
                            if (_licenses.Contains(oldItem))
                            {
                                _licenses.Remove(oldItem);
                            }

                            // The storage is not asked to remove anything here; its equal entry,
                            // if any, is replaced by this license.
                            DataStorage.Update(oldItem);
                        }
                    }

                    break;
            }
        }
    }
}
