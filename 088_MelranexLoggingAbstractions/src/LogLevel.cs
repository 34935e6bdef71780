namespace Melranex.Logging.Abstractions
{
    /// <summary>
    /// Represents different log levels for the logger
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Debug level info
        /// </summary>
        Debug,

        /// <summary>
        /// Trace level type of info
        /// </summary>
        Trace,

        /// <summary>
        /// Info level info
        /// </summary>
        Info,

        /// <summary>
        /// Warn level warning
        /// </summary>
        Warn,

        /// <summary>
        /// Error level info
        /// </summary>
        Error,

        /// <summary>
        /// Fatal level info
        /// </summary>
        Fatal
    }
}
