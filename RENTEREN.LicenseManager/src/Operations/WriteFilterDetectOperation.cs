/*
 * Reports whether the write filter service is enabled, choosing the matching MessageID and its
 * fixed message. It always returns true, so OperationService logs either state as a success.
 */
using System.Threading.Tasks;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.Services;

namespace RENTEREN.LicenseManager.Operations
{
	internal sealed class WriteFilterDetectOperation : IOperation
	{
		private readonly IWriteFilterService _service;

		public WriteFilterDetectOperation(IWriteFilterService service)
		{
			_service = service.NotNull();
		}

		public string Message { get; private set; }
		public OperationResults MessageID { get; private set; }

		public Task<bool> ExecuteAsync()
		{
			if (_service.IsEnabled)
			{
				MessageID = OperationResults.WriteFilterIsEnabled;
				Message = OperationResultMessages.Message[OperationResults.WriteFilterIsEnabled];
			}
			else
			{
				MessageID = OperationResults.WriteFilterIsDisabled;
				Message = OperationResultMessages.Message[OperationResults.WriteFilterIsDisabled];
			}
			return Task.FromResult(true);
		}
	}
}
