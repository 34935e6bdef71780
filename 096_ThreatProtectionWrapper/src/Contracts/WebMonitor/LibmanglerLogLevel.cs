/*
 * Native log severities that Mapperly maps by name to and from InternalLogLevel.
 */
namespace ThreatProtection.Wrapper.Contracts.WebMonitor;

public enum LibmanglerLogLevel
{
    Debug,

    Info,

    Warning,

    Error,

    Fatal,
}
