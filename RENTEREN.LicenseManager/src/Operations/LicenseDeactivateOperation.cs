/*
 * Asks the license service to deactivate a license by its activation ID and records the result.
 * ExecuteAsync sets MessageID and a Message formatted with that ID from the matching template, and
 * takes the returned License only when the response is OK, leaving it null on failure. The boolean
 * result is the response's OK flag, which OperationService uses to choose between success and
 * error logging.
 */
using System.Threading.Tasks;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Messages;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.License.Services;

namespace RENTEREN.LicenseManager.Operations
{
	internal sealed class LicenseDeactivateOperation : IOperation
	{
		private readonly ILicense		_license;
		private readonly ILicenseService _service;

		public LicenseDeactivateOperation(ILicenseService service, ILicense license)
		{
			_service = service.NotNull();
			_license = license.NotNull();
		}

		public ILicense					License		{ get; private set; }
		public string					Message		{ get; private set; }
		public OperationResults			MessageID	{ get; private set; }

		public async Task<bool> ExecuteAsync()
		{
			ILicenseResponse response = await _service.DeactivateAsync(_license.ActivationID);

			if (response.OK)
			{
				MessageID = OperationResults.DeactivationSucess;
				Message = string.Format(OperationResultMessages.Message[OperationResults.DeactivationSucess], _license.ActivationID);
				License = response.License;
			}
			else
			{
				MessageID = OperationResults.DeactivationFail;
				Message = string.Format(OperationResultMessages.Message[OperationResults.DeactivationFail], _license.ActivationID);
			}

			return response.OK;
		}
	}
}
