namespace Melranex.Logging.Abstractions
{
    /// <summary>
    /// Defines a log rule
    /// </summary>
    public abstract class LogRule
    {
        /// <summary>
        /// Template to match with the logger name
        /// matches are inclusive
        /// </summary>
        public abstract string LoggerNamePattern { get; set; }
        
        /// <summary>
        /// The level on which this rules applies
        /// </summary>
        public abstract LogLevel LogLevel { get; set; }

        /// <summary>
        /// If the log level should be enabled also
        /// if log configuration is for QA
        /// </summary>
        public abstract bool IsQaBuild { get; set; }

        /// <summary>
        /// If this rules is final and will break
        /// the search afterwards
        /// </summary>
        public abstract bool IsFinal { get; set; }

        /// <summary>
        /// These assignments call the abstract properties, so each one runs the derived override
        /// before the derived constructor body. Overrides must store the value without relying on
        /// derived state. The optional flags default to false, so a rule is neither QA-enabled nor
        /// final unless asked.
        /// </summary>
        public LogRule(string loggerNamePattern, LogLevel logLevel, bool isQaBuild = false, bool isFinal = false)
        {
            LoggerNamePattern = loggerNamePattern;
            LogLevel = logLevel;
            IsQaBuild = isQaBuild;
            IsFinal = isFinal;
        }
    }
}
