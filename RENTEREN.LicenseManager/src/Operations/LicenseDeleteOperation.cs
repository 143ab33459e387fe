/*
 * Removes a license from the service's data storage and always reports success. There is no
 * failure path: ExecuteAsync is not async, so an exception from Delete is thrown directly to the
 * caller rather than returned as a faulted task.
 */
using System.Threading.Tasks;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.License.Services;

namespace RENTEREN.LicenseManager.Operations
{
	internal sealed class LicenseDeleteOperation : IOperation
	{
		private readonly ILicense _license;
		private readonly ILicenseService _service;

		public LicenseDeleteOperation(ILicenseService	service, ILicense license)
		{
			_service = service.NotNull();
			_license = license.NotNull();
		}

		public string					Message		{ get; private set; }
		public OperationResults			MessageID	{ get; private set; }

		public Task<bool> ExecuteAsync()
		{
			_service.DataStorage.Delete(_license);

			MessageID = OperationResults.RemoveSavedActivationIdSuccess;
			Message = string.Format(OperationResultMessages.Message[OperationResults.RemoveSavedActivationIdSuccess], _license.ActivationID);

			return Task.FromResult(true);
		}
	}
}
