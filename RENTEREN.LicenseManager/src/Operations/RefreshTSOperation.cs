/*
 * Passes the call to the service's RefreshTSAsync and returns its result.
 */
using System.Threading.Tasks;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Services;

namespace RENTEREN.LicenseManager.Operations
{
	internal sealed class RefreshTSOperation : IOperation
	{
		private readonly ILicenseService _service;

		public RefreshTSOperation(ILicenseService	service)
		{
			_service = service.NotNull();
		}

		public string					Message		{ get; private set; }
		public OperationResults			MessageID	{ get; private set; }

		/// <summary>
		/// Message and MessageID are never set, so OperationService logs "0 - " with id 0 from the
		/// enum default.
		/// </summary>
		public async Task<bool> ExecuteAsync()
		{
			return await _service.RefreshTSAsync();
		}
	}
}
