/*
 * Asks the license service to check an activation ID and records the outcome. ExecuteAsync picks
 * the success or failure MessageID and formats its template with the ID, so "Fail to Check
 * Activation ID : {0}" gets the ID in place of {0}. License is filled from the response only when
 * OK is true and stays null otherwise. It returns the response's OK flag.
 */
using System.Threading.Tasks;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.License.Messages;
using RENTEREN.LicenseManager.License.Models;
using RENTEREN.LicenseManager.License.Primitives;
using RENTEREN.LicenseManager.License.Services;

namespace RENTEREN.LicenseManager.Operations
{
	internal sealed class LicenseCheckOperation : IOperation
	{
		private readonly ActivationID _activationID;
		private readonly ILicenseService _service;

		public LicenseCheckOperation(ILicenseService	service, ActivationID activationID)
		{
			_service = service.NotNull();
			_activationID = activationID.NotNull();
		}

		public ILicense					License		{ get; private set; }
		public string					Message		{ get; private set; }
		public OperationResults			MessageID	{ get; private set; }

		public async Task<bool> ExecuteAsync()
		{
			ILicenseResponse response = await _service.CheckAsync(_activationID);

			if (response.OK)
			{
				MessageID = OperationResults.CheckActivationIdSuccess;
				Message = string.Format(OperationResultMessages.Message[OperationResults.CheckActivationIdSuccess], _activationID);
				License = response.License;
			}
			else
			{
				MessageID = OperationResults.CheckActivationIdFail;
				Message = string.Format(OperationResultMessages.Message[OperationResults.CheckActivationIdFail], _activationID);
			}

			return response.OK;
		}
	}
}
