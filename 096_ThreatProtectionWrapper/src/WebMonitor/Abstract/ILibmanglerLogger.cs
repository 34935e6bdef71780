/*
 * Contract for receiving native library log messages together with a severity level.
 */
namespace ThreatProtection.Wrapper.WebMonitor.Abstract;

public interface ILibmanglerLogger
{
    void Log(LoggingLevel level, string message);
}
