/*
 * Holds the license, operation and write filter services for the application. Dispose disposes
 * only LicenseService and then nulls all three properties, so reads after disposal return null.
 */
using System;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Services;

namespace RENTEREN.LicenseManager.Services
{
	internal sealed class ServiceContainer : IServiceContainer, IDisposable
	{
		private bool _disposedValue;

		public ServiceContainer(ILicenseService licenseService, IOperationService operationService, IWriteFilterService writeFilterService)
		{
			LicenseService	  = licenseService.NotNull();
			OperationService  = operationService.NotNull();
			WriteFilterService = writeFilterService.NotNull();
		}

		public ILicenseService LicenseService { get; private set; }
		public IOperationService OperationService { get; private set; }
		public IWriteFilterService WriteFilterService { get; private set; }
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		private void Dispose(bool disposing)
		{
			// _disposedValue makes a second Dispose call do nothing, so LicenseService is disposed
			// at most once.
			if (!_disposedValue)
			{
				// With disposing false, the object is only marked disposed and no service is
				// touched.
				if (disposing)
				{
					// Dispose a service here if implements 'IDisposable' interface
					LicenseService.Dispose();

					// Remove a service from services container
					LicenseService = null;
					OperationService = null;
					WriteFilterService = null;
				}

				_disposedValue = true;
			}
		}
	}
}
