/*
 * Reports whether the license server is reachable by reading the service's
 * IsLicenseServerAvailable flag. ExecuteAsync picks the matching MessageID and uses its message
 * unformatted, since neither template has a placeholder. It returns the flag in a completed task.
 */
using System.Threading.Tasks;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Services;

namespace RENTEREN.LicenseManager.Operations
{
	internal sealed class OnlineCheckOperation : IOperation
	{
		private readonly ILicenseService _service;

		public OnlineCheckOperation(ILicenseService	service)
		{
			_service = service.NotNull();
		}

		public string				Message		{ get; private set; }
		public OperationResults		MessageID	{ get; private set; }

		public Task<bool> ExecuteAsync()
		{
			bool isOK = _service.IsLicenseServerAvailable;

			if (isOK)
			{
				MessageID = OperationResults.ConnectLicenseServerSuccess;
				Message = OperationResultMessages.Message[OperationResults.ConnectLicenseServerSuccess];
			}
			else
			{
				MessageID = OperationResults.ConnectLicenseServerFail;
				Message = OperationResultMessages.Message[OperationResults.ConnectLicenseServerFail];
			}

			return Task.FromResult(isOK);
		}
	}
}
