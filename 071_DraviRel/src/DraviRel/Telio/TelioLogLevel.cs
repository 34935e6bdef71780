/*
 * Log levels, numbered from 1 for LogCritical to 6 for LogTrace.
 */
namespace DraviRel.Telio
{
    public enum TelioLogLevel
    {
        LogCritical = 1,

        LogError,

        LogWarning,

        LogInfo,

        LogDebug,

        LogTrace
    }
}
