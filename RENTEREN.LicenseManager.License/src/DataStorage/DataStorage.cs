/*
 * Keeps an in-memory list of saved licenses in step with a licensing component. Save and Delete
 * are only forwarded to the component; the list changes when the component raises its data-store
 * event, and that event is then passed on to this object's own CollectionChanged subscribers.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using RENTEREN.LicenseManager.License.Component;
using RENTEREN.LicenseManager.License.Extensions;
using RENTEREN.LicenseManager.License.Models;

namespace RENTEREN.LicenseManager.License.DataStorage
{
    internal sealed class DataStorage : IDataStorage, INotifyCollectionChanged, IDisposable
    {
        /// <summary>
        /// Lookups by IndexOf and Remove rely on the license type's Equals, which compares
        /// ActivationIDs.
        /// </summary>
        IList<ILicense> _licenses = new List<ILicense>();

        ILicenseComponent _component;

        bool _disposedValue;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public DataStorage(ILicenseComponent component)
        {
            _component = component.NotNull();
            // Removed again in Dispose, so the component stops calling this object once it is
            // disposed.
            _component.DataStoreCollectionChanged += OnDataStoreCollectionChanged;
        }

        public IEnumerable<ILicense> Licenses => _licenses;

        public void Delete(ILicense license)
        {
            // The list is not changed here; it changes when the component reports the removal.
            _component.Delete(license);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public async Task InitializeAsync()
        {
            // Appends to what is already held; the list is not cleared first.
            foreach (var license in await _component.GetSavedLicensesAsync())
            {
                _licenses.Add(license);
            }
        }

        public void Save(ILicense license)
        {
            _component.Save(license);
        }

        public void Update(ILicense license)
        {
            // Replaces an equal entry in place and keeps its position; a license not already held
            // is ignored, not added.
            var index = _licenses.IndexOf(license);
            if (index >= 0)
            {
                _licenses.RemoveAt(index);
                _licenses.Insert(index, license);
            }
        }

        void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _component.DataStoreCollectionChanged -= OnDataStoreCollectionChanged;
                    _component.Dispose();
                    _component = null;
                }

                _disposedValue = true;
            }
        }

        void OnDataStoreCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove change the list; any other action, such as Reset or Replace,
            // leaves it alone but is still passed on below.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (var newItem in e.NewItems.OfType<ILicense>())
                        {
                            _licenses.Add(newItem);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (var oldItem in e.OldItems.OfType<ILicense>())
                        {
                            _licenses.Remove(oldItem);
                        }
                    }
                    break;
            }

            // Raised after the list is updated, so subscribers see the new contents.
            CollectionChanged?.Invoke(this, e);
        }
    }
}
