using System.Threading.Tasks;

using RENTEREN.LicenseManager.Operations;
using RENTEREN.LicenseManager.Primitives;

namespace RENTEREN.LicenseManager.Services
{
	internal interface IOperationService
	{
		Task<bool> ExecuteAsync(IOperation operation);

		void Initialize(LoggingPath loggingPath);
	}
}
