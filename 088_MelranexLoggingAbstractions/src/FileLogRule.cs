namespace Melranex.Logging.Abstractions
{
    /// <summary>
    /// Defines log rules for file log
    /// </summary>
    public class FileLogRule : LogRule
    {
        /// <summary>
        /// Path to the log file
        /// </summary>
        public string LogPath { get; }

        /// <summary>
        /// Template to match with the logger name
        /// matches are inclusive
        /// </summary>
        public override string LoggerNamePattern { get; set; }

        /// <summary>
        /// The level on which this rules applies
        /// </summary>
        public override LogLevel LogLevel { get; set; }

        /// <summary>
        /// If the log level should be enabled also
        /// if log configuration is QA
        /// </summary>
        public override bool IsQaBuild { get; set; }

        /// <summary>
        /// If this rules is final and will break
        /// the search afterwards
        /// </summary>
        public override bool IsFinal { get; set; }

        /// <summary>
        /// Creates a new instance of log rule
        /// </summary>
        public FileLogRule(string loggerNamePattern, LogLevel logLevel, string logPath, bool isQaBuild = false, bool isFinal = false) : base (loggerNamePattern, logLevel, isQaBuild, isFinal)
        {
            // LogPath is set only after the base constructor has already assigned the overridden
            // properties, so none of those overrides may read LogPath. It is get-only and set only
            // here, so it never changes after construction. The value is stored as passed, with no
            // check for null or empty.
            LogPath = logPath;
        }
    }
}
