/*
 * Translates Microsoft.Extensions.Logging levels into the BridaLia level enum, merging some levels
 * together.
 */
using Microsoft.Extensions.Logging;
using LogLevel = BrareVan.FendaTo.BridaLia.Enums.LogLevel;

namespace ThreatProtectionService.Logging;

public static class LoggingExtensions
{
    internal static LogLevel ToMooseLevel(this Microsoft.Extensions.Logging.LogLevel logLevel)
    {
        // The mapping is lossy: Information becomes Debug and Error becomes Warning, so an Error
        // entry arrives as Warning, while None and any unlisted value fall back to Debug.
        return logLevel switch
        {
            Microsoft.Extensions.Logging.LogLevel.Trace => LogLevel.Trace,
            Microsoft.Extensions.Logging.LogLevel.Debug => LogLevel.Debug,
            Microsoft.Extensions.Logging.LogLevel.Information => LogLevel.Debug,
            Microsoft.Extensions.Logging.LogLevel.Warning => LogLevel.Warning,
            Microsoft.Extensions.Logging.LogLevel.Error => LogLevel.Warning,
            Microsoft.Extensions.Logging.LogLevel.Critical => LogLevel.Critical,
            _ => LogLevel.Debug
        };
    }
}
