/*
 * Four logging severities, without the Fatal level that LibmanglerLogLevel has.
 */
namespace ThreatProtection.Wrapper.WebMonitor;

public enum LoggingLevel
{
    Debug,
    Info,
    Warning,
    Error,
}
