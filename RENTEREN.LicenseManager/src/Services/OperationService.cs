/*
 * Runs an operation, then logs its MessageID and Message as a success or an error depending on the
 * returned flag, and passes that flag back. Operations must set both properties during
 * ExecuteAsync, because they are read only after it completes.
 */
using System.Threading.Tasks;

using RENTEREN.LicenseManager.Extensions;
using RENTEREN.LicenseManager.Operations;
using RENTEREN.LicenseManager.Primitives;

namespace RENTEREN.LicenseManager.Services
{
	internal sealed class OperationService : IOperationService
	{
		private ILoggingService _logger;

		public OperationService(ILoggingService loggingService)
		{
			_logger = loggingService.NotNull();
		}

		public async Task<bool> ExecuteAsync(IOperation operation)
		{
			bool isOK = await operation.ExecuteAsync();

			if (isOK)
			{
				_logger.Success((int)operation.MessageID, operation.Message);
			}
			else
			{
				_logger.Error((int)operation.MessageID, operation.Message);
			}

			return isOK;
		}
		
		public void Initialize(LoggingPath loggingPath)
		{
			_logger.Initialize(loggingPath);
		}
	}
}
