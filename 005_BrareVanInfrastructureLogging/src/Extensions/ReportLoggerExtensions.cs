using Microsoft.Extensions.Logging;

namespace BrareVan.Infrastructure.Logging.Extensions;

/// <summary>
/// Marks entries for the reporting sinks through scope properties: "ErrorReport" entries are sent
/// as crash reports, "IncludeInErrorReport" entries as their context, and "UserJourneyEvent"
/// entries (named by "UserJourneyEventName") to the log service (see CrashReportingConfiguration
/// and UserJourneyEventConfiguration).
/// </summary>
public static class ReportLoggerExtensions
{
    private static readonly Dictionary<string, object> _errorReportScope = new() { ["ErrorReport"] = true };
    private static readonly Dictionary<string, object> _includeInErrorReportScope = new() { ["IncludeInErrorReport"] = true };

    public static void LogErrorReport(this ILogger logger, Exception? exception, string? message, params object?[] args)
    {
        using (logger.BeginScope(_errorReportScope))
            logger.LogError(exception, message, args);
    }

    public static void LogErrorForReport(this ILogger logger, Exception? exception, string? message, params object?[] args) =>
        LogForReport(logger, LogLevel.Error, exception, message, args);

    public static void LogErrorForReport(this ILogger logger, string? message, params object?[] args) =>
        LogForReport(logger, LogLevel.Error, null, message, args);

    public static void LogWarningForReport(this ILogger logger, Exception? exception, string? message, params object?[] args) =>
        LogForReport(logger, LogLevel.Warning, exception, message, args);

    public static void LogWarningForReport(this ILogger logger, string? message, params object?[] args) =>
        LogForReport(logger, LogLevel.Warning, null, message, args);

    public static void LogInformationForReport(this ILogger logger, string? message, params object?[] args) =>
        LogForReport(logger, LogLevel.Information, null, message, args);

    public static void LogUserJourneyEvent(this ILogger logger, string eventName)
    {
        using (logger.BeginScope(new Dictionary<string, object> { ["UserJourneyEvent"] = true, ["UserJourneyEventName"] = eventName }))
            logger.LogInformation("User journey event {UserJourneyEventName}", eventName);
    }

    private static void LogForReport(ILogger logger, LogLevel level, Exception? exception, string? message, object?[] args)
    {
        using (logger.BeginScope(_includeInErrorReportScope))
            logger.Log(level, exception, message, args);
    }
}
