namespace Melranex.Logging.Abstractions
{
    /// <summary>
    /// Defines log rules for memory log
    /// </summary>
    public class MemoryLogRule : LogRule
    {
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
        public MemoryLogRule(string loggerNamePattern, LogLevel logLevel, bool isQaBuild = false, bool isFinal = false) : base(loggerNamePattern, logLevel, isQaBuild, isFinal)
        {
        }
    }
}
