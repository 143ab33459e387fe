/*
 * Asks the license service to activate a license by its activation ID and records the outcome for
 * logging. ExecuteAsync sets MessageID and a Message built from the success or failure template
 * with the ID filled in. Only on success does License take the license returned by the service;
 * otherwise it stays null. The result is the response's OK flag. Service exceptions propagate and
 * leave every property unset.
 */
using System.Threading.Tasks;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Messages;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.License.Services;

namespace RENTEREN.LicenseManager.Operations
{
	internal sealed class LicenseActivateOperation : IOperation
	{
		private readonly ILicense _license;
		private readonly ILicenseService _service;

		public LicenseActivateOperation(ILicenseService	service, ILicense license)
		{
			_service = service.NotNull();
			_license = license.NotNull();
		}

		public ILicense					License		{ get; private set; }
		public string					Message		{ get; private set; }
		public OperationResults			MessageID	{ get; private set; }

		public async Task<bool> ExecuteAsync()
		{
			ILicenseResponse response = await _service.ActivateAsync(_license.ActivationID);

			if (response.OK)
			{
				MessageID = OperationResults.ActivationSuccess;
				Message = string.Format(OperationResultMessages.Message[OperationResults.ActivationSuccess], _license.ActivationID);
				License = response.License;
			}
			else
			{
				MessageID = OperationResults.ActivationFail;
				Message = string.Format(OperationResultMessages.Message[OperationResults.ActivationFail], _license.ActivationID);
			}

			return response.OK;
		}
	}
}
