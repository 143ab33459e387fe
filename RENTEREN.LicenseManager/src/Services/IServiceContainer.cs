using RENTEREN.LicenseManager.License.Services;

namespace RENTEREN.LicenseManager.Services
{
	internal interface IServiceContainer
	{
		ILicenseService LicenseService { get; }
		IOperationService OperationService { get; }
		IWriteFilterService WriteFilterService { get; }
	}
}
