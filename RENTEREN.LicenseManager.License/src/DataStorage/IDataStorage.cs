/*
 * Contract for a license store that exposes its licenses, raises collection-change notifications,
 * supports save, update and delete, and has an asynchronous initialization step.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;

using RENTEREN.LicenseManager.License.Models;

namespace RENTEREN.LicenseManager.License.DataStorage
{
    public interface IDataStorage : INotifyCollectionChanged, IDisposable
    {
        #region Public Properties

        IEnumerable<ILicense> Licenses { get; }

        #endregion Public Properties

        #region Public Methods

        void Delete(ILicense license);

        Task InitializeAsync();

        void Save(ILicense license);

        void Update(ILicense license);

        #endregion Public Methods
    }
}
