/*
 * Writes application log entries to a rolling file through NLog. Initialize registers a "priority"
 * layout renderer, builds a file target under the given path, and routes levels Info through Fatal
 * to it. Success logs at Info and Error at Error, both as "id - message".
 */
using System.IO;
using NLog;
using NLog.Config;
using NLog.Targets;
using RENTEREN.LicenseManager.Primitives;

namespace RENTEREN.LicenseManager.Services
{
	internal sealed class LoggingService : ILoggingService
	{
		private const int ErrorPriority = 84;
		private const int SuccessPriority = 85;

		private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

		public void Error(int id, string message)
		{
			_logger.Error(
				string.Format("{0} - {1}", id, message)
			);
		}

		public void Initialize(LoggingPath loggingPath)
		{
			// Add custom layout renderers
			LogManager.Setup().SetupExtensions(x =>
			{
				// Info entries get 85 and every other level gets 84, which fills the <${priority}>
				// field of the layout.
				x.RegisterLayoutRenderer("priority", (e) => (e.Level == LogLevel.Info) ? SuccessPriority : ErrorPriority);
			});

			// A line reads like "<85> 1 timestamp user@machine process pid 7 - text". When the
			// file passes 1,048,576 bytes it rolls into a sequence-numbered archive, and at most 5
			// archives are kept.
			FileTarget target = new FileTarget("logfile")
			{
				FileName						= Path.Combine(loggingPath.Value, "licensemanager.log"),
				Layout							= @"<${priority}> 1 ${date:format=yyyy-MM-ddTHH\:mm\:ss.fffK} ${environment-user}@${machinename} ${processname} ${processid} ${message}",
				Encoding						= System.Text.Encoding.UTF8,
				WriteBom						= true,
				LineEnding						= LineEndingMode.LF,
				ArchiveFileName					= Path.Combine(loggingPath.Value, @"licensemanager{#}.log"),
				ArchiveNumbering				= ArchiveNumberingMode.Sequence,									//	The way file archives are numbered (using sequence number...)
				ArchiveAboveSize				= 1024 *1024,
				MaxArchiveFiles					= 5
			};  

			var config = new LoggingConfiguration();
			// Levels below Info, such as Debug and Trace, match no rule and are not written.
			config.AddRule(LogLevel.Info, LogLevel.Fatal, target);

			LogManager.Configuration = config;
		}

		public void Success(int id, string message)
		{
			_logger.Info(
				string.Format("{0} - {1}", id, message)
			);
		}
	}
}
