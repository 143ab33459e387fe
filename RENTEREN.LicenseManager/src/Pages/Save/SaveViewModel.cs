/*
 * Builds saved-license rows from the license storage and keeps them in step with removals. It
 * subscribes to the storage's CollectionChanged in the constructor, drops the matching row when
 * licenses are removed, and unsubscribes on Dispose. MainWindow disposes it when navigating away,
 * which releases the storage's reference to it.
 */
using System;
using System.Collections.Specialized;
using System.Linq;

using System.Collections.ObjectModel;

using JaldeMex.BrandIdentity.Common.Commands;
using JaldeMex.BrandIdentity.Controls.StatusControl;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.Operations;
using RENTEREN.LicenseManager.Services;
using RENTEREN.LicenseManager.ViewModels;

namespace RENTEREN.LicenseManager.Pages.Save
{
    internal sealed class SaveViewModel : BindableBase, IDisposable
    {
        private IServiceContainer _container;
        private Boolean _disposedValue = false;

        public SaveViewModel(IServiceContainer container)
        {
            _container = container.NotNull();
            _container.LicenseService.DataStorage.CollectionChanged += OnCollectionChanged;

            // Taken once at construction; additions to the storage later on are not reflected,
            // because only Remove is handled.
            this.SavedLicenses = _container.LicenseService.DataStorage.Licenses.Select(x => new LicenseViewModel(_container, x)).ToObservableCollection();
        }

        public ObservableCollection<LicenseViewModel> SavedLicenses { get; }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(Boolean disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _container.LicenseService.DataStorage.CollectionChanged -= OnCollectionChanged;
                    // The _disposedValue flag makes any later Dispose call a no-op.
                    _container = null;
                }

                _disposedValue = true;
            }
        }

        private void OnCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            // Other actions, including Reset, are ignored.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (ILicense license in e.OldItems.OfType<ILicense>())
                {
                    // Matching relies on LicenseViewModel.Equals accepting an ILicense and
                    // comparing it with its wrapped license.
                    LicenseViewModel saved = this.SavedLicenses.FirstOrDefault(x => x.Equals(license));
                    if (saved is not null)
                    {
                        this.SavedLicenses.Remove(saved);
                    }
                }
            }
        }
    }
}
