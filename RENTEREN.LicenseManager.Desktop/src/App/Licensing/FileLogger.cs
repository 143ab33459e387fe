using NLog;
namespace App.Licensing
{
    /// <summary>
    /// Records numbered event messages in a rolling log file.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class FileLogger : AboutBox.IMessageNotifier
    {
        private NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Creates an instance of the FileLogger class.
        /// </summary>
        /// <param name="directory">The file system directory in which to store log files.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="directory"/> was <see langword="null"/>.</exception>
        public FileLogger(System.IO.DirectoryInfo directory)
        {
            // Fails before any NLog configuration is replaced.
            RENTEREN.LicenseManager.Licensing.Validation.Validator.ThrowIfNull(directory, App.Strings.StringTable.StringEntry454());
            // Registers a custom layout renderer whose output comes from ResolveSeverity.
            NLog.LogManager.Setup().SetupExtensions(configurator => configurator.RegisterLayoutRenderer(App.Strings.StringTable.StringEntry487(), FileLogger.ResolveSeverity));
            // One live file of at most 1048576 bytes (1 MiB); when it grows past that it is
            // archived with sequence numbers, and at most 5 archives are kept, capping disk use
            // near 6 MiB.
            NLog.Targets.FileTarget fileTarget =
                new NLog.Targets.FileTarget(App.Strings.StringTable.StringEntry455())
                {
                    FileName = System.IO.Path.Combine(directory.FullName, App.Strings.StringTable.StringEntry456()),
                    Layout = App.Strings.StringTable.StringEntry457(),
                    Encoding = System.Text.Encoding.UTF8,
                    WriteBom = true,
                    LineEnding = NLog.Targets.LineEndingMode.LF,
                    ArchiveFileName = System.IO.Path.Combine(directory.FullName, App.Strings.StringTable.StringEntry458()),
                    ArchiveNumbering = NLog.Targets.ArchiveNumberingMode.Sequence,
                    ArchiveAboveSize = 1048576L,
                    MaxArchiveFiles = 5
                };
            // Assigning a new configuration replaces whatever logging configuration was active,
            // process-wide.
            NLog.Config.LoggingConfiguration configuration = new NLog.Config.LoggingConfiguration();
            // Events below Info, such as Debug and Trace, are dropped.
            configuration.AddRule(NLog.LogLevel.Info, NLog.LogLevel.Fatal, fileTarget, App.Strings.StringTable.StringEntry459());
            NLog.LogManager.Configuration = configuration;
        }

        /// <summary>
        /// Records an event message at information level.
        /// </summary>
        /// <param name="eventId">The event identifier to log.</param>
        /// <param name="message">An event message.</param>
        public void Info(AboutBox.OperationMessages.MessageID eventId, string message)
        {
            this.logger.Info(string.Format(App.Strings.StringTable.StringEntry460(), (int)eventId, message));
        }
        /// <summary>
        /// Records an event message at error level.
        /// </summary>
        /// <param name="eventId">The event to log.</param>
        /// <param name="message">An event message.</param>
        public void Error(AboutBox.OperationMessages.MessageID eventId, string message)
        {
            this.logger.Error(string.Format(App.Strings.StringTable.StringEntry460(), (int)eventId, message));
        }

        /// <summary>
        /// The integer representation of the error message severity text.
        /// </summary>
        private static readonly int LOG_LEVEL_ERROR = 84;
        /// <summary>
        /// The integer representation of the information message severity text.
        /// </summary>
        private static readonly int LOG_LEVEL_INFO = 85;

        /// <summary>
        /// Creates a logging message severity value.
        /// </summary>
        /// <param name="logEvent">An event to log.</param>
        /// <returns>The message severity value.</returns>
        private static object ResolveSeverity(NLog.LogEventInfo logEvent)
        {
            // Only Info maps to 85; every other level, including Warn and Fatal, maps to 84.
            return (logEvent.Level == NLog.LogLevel.Info) ? FileLogger.LOG_LEVEL_INFO : FileLogger.LOG_LEVEL_ERROR;
        }
    }
}
