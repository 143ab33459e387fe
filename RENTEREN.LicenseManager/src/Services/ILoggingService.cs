using RENTEREN.LicenseManager.Primitives;

namespace RENTEREN.LicenseManager.Services
{
	internal interface ILoggingService
	{
		void Error(int id, string message);

		void Initialize(LoggingPath loggingPath);

		void Success(int id, string message);
	}
}
