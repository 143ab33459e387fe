/*
 * Stores a license through the service's data storage and always reports success with the save
 * message. ExecuteAsync is not async, so an exception from Save is thrown directly to the caller
 * instead of as a faulted task.
 */
using System.Threading.Tasks;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.License.Services;

namespace RENTEREN.LicenseManager.Operations
{
	internal sealed class LicenseSaveOperation : IOperation
	{
		private readonly ILicense _license;
		private readonly ILicenseService _service;

		public LicenseSaveOperation(ILicenseService	service, ILicense license)
		{
			_service = service.NotNull();
			_license = license.NotNull();
		}

		public string					Message		{ get; private set; }
		public OperationResults			MessageID	{ get; private set; }

		public Task<bool> ExecuteAsync()
		{
			_service.DataStorage.Save(_license);

			MessageID = OperationResults.SaveActivationIdSuccess;
			Message = string.Format(OperationResultMessages.Message[OperationResults.SaveActivationIdSuccess], _license.ActivationID);

			return Task.FromResult(true);
		}
	}
}
