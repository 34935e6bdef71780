/*
 * Sends developer log events and exception-handling analytics events through the Bridalia tracker.
 * Each category has its own switch in FendatoOptions, read on every call. The message-based
 * overloads build a payload dictionary and hand it to SendEvent, as the dictionary overloads do.
 * SendEvent serializes the payload with the configured namespaces and developer context paths,
 * then maps the raw uint result. When result tracking is on, a send that does not succeed triggers
 * a second logging event describing the failure. SendExceptionHandlingEvent bypasses SendEvent and
 * calls the service-quality sender directly.
 */
using BrareVan.FendaTo.Core;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.FendaTo.BridaLia.ServiceCollection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using moose.bridalia;

namespace BrareVan.FendaTo.BridaLia;

public class DeveloperAnalytics : IDeveloperAnalytics
{
    /// <summary>
    /// Read through CurrentValue on every use, so reloaded configuration takes effect without
    /// recreating this class.
    /// </summary>
    private readonly IOptionsMonitor<FendatoOptions> _fendatoOptions;

    public DeveloperAnalytics(IOptionsMonitor<FendatoOptions> fendatoOptions) =>
        _fendatoOptions = fendatoOptions;

    public BridaLiaAnalyticsResult SendDeveloperAnalyticsEvent(
        string message,
        LogLevel level,
        int? arbitraryIntegerValue = null,
        string? debugJson = null)
    {
        Dictionary<string, object> data = new()
        {
            { "message", message },
            { "level", level }
        };

        // When no integer is supplied, the "value" key is left out rather than written as null.
        if (arbitraryIntegerValue is not null)
        {
            data.Add("value", arbitraryIntegerValue.Value);
        }

        return SendEvent(data,
            Internal.BridaliaTracker.BridaliaSendDebuggerLoggingLog,
            IsDeveloperAnalyticsEnabled,
            debugJson);
    }
    
    public BridaLiaAnalyticsResult SendDeveloperAnalyticsEvent(
        Dictionary<string, object> data,
        string? debugJson = null) =>
        SendEvent(data,
            Internal.BridaliaTracker.BridaliaSendDebuggerLoggingLog,
            IsDeveloperAnalyticsEnabled,
            debugJson);

    public BridaLiaAnalyticsResult SendDebuggerExceptionHandlingEvent(
        string message,
        string type,
        int? code = null,
        string? developerNote = null,
        string? debugJson = null)
    {
        Dictionary<string, object> data = new()
        {
            { "ExceptionMessage", message },
            { "ExceptionType", type }
        };

        // Optional fields are added only when present, so the payload carries no null entries for
        // them.
        if (code is not null)
        {
            data.Add("ExceptionCode", code);
        }

        if (developerNote is not null)
        {
            data.Add("DeveloperNote", developerNote);
        }

        return SendEvent(data,
            Internal.BridaliaTracker.BridaliaSendDebuggerExceptionHandlingCatchException,
            IsExceptionHandlingEnabled,
            debugJson);
    }
    
    public BridaLiaAnalyticsResult SendDebuggerExceptionHandlingEvent(
        Dictionary<string, object> data,
        string? debugJson = null) =>
        SendEvent(data,
            Internal.BridaliaTracker.BridaliaSendDebuggerExceptionHandlingCatchException,
            IsExceptionHandlingEnabled,
            debugJson);

    /// <summary>
    /// Uses errorCode -1 when none is given and checks only the exception-handling switch. It skips
    /// namespace merging and failure reporting.
    /// </summary>
    public BridaLiaAnalyticsResult SendExceptionHandlingEvent(
        string errorName,
        int errorCode = -1,
        string? debugJson = null) =>
        !IsExceptionHandlingEnabled
            ? BridaLiaAnalyticsResult.DisabledViaFeatureConfig
            : AnalyticsResultHelper.ParseResult(
                Bridalia
                .BridaliaSendServiceQualityErrorHandlingCatchError(
                    errorCode,
                    errorName,
                    debugJson));

    private bool IsDeveloperAnalyticsEnabled =>
        _fendatoOptions.CurrentValue.DeveloperAnalyticsEventsEnabled;

    private bool IsExceptionHandlingEnabled =>
        _fendatoOptions.CurrentValue.ExceptionHandlingEventsEnabled;

    /// <summary>
    /// When the category is disabled nothing is serialized or sent and DisabledViaFeatureConfig is
    /// returned.
    /// </summary>
    private BridaLiaAnalyticsResult SendEvent(
        Dictionary<string, object> payloadData,
        Func<string, List<string>, string?, uint> sendMethod,
        bool isCategoryEnabled,
        string? debugJson = null)
    {
        if (!isCategoryEnabled)
        {
            return BridaLiaAnalyticsResult.DisabledViaFeatureConfig;
        }

        // The tracker receives the payload string, the context paths and the optional debug JSON,
        // and returns a raw status code.
        var result = sendMethod(
            DebugEventsConfigProvider.GetArbitraryJsonPayload(
                payloadData,
                _fendatoOptions.CurrentValue.DebugEventsNameSpaces),
            _fendatoOptions.CurrentValue.DeveloperContextPaths,
            debugJson);

        // ReportFailure calls the logging sender directly rather than going back through
        // SendEvent, so a failing report cannot trigger another report. The caller still receives
        // the original parsed result.
        if (_fendatoOptions.CurrentValue.DeveloperEventsResultTrackingEnabled &&
            AnalyticsResultHelper.ParseResult(result) != BridaLiaAnalyticsResult.Success)
        {
            ReportFailure(result, debugJson);
        }

        return AnalyticsResultHelper.ParseResult(result);
    }

    /// <summary>
    /// Sends the raw result as "value" at Error level, using the same namespaces, context paths and
    /// debug JSON as the failed event. Only the tracking switch gates it, so it is sent even when
    /// developer logging is disabled. Its own return value is discarded.
    /// </summary>
    private void ReportFailure(uint result, string? debugJson = null) =>
        Internal.BridaliaTracker.BridaliaSendDebuggerLoggingLog(
            DebugEventsConfigProvider.GetArbitraryJsonPayload(
                new Dictionary<string, object>
                {
                    { "message", "Failed to report debugger event." },
                    { "value", result },
                    { "level", LogLevel.Error }
                },
                _fendatoOptions.CurrentValue.DebugEventsNameSpaces),
            _fendatoOptions.CurrentValue.DeveloperContextPaths,
            debugJson);
}
