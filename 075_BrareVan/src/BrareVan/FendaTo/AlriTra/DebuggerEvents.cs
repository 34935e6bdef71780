using BrareVan.FendaTo.Core;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.FendaTo.AlriTra.ServiceCollection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using debugger = BrareVan.FendaTo.AlriTra.DebuggerTracker;

namespace BrareVan.FendaTo.AlriTra;

/**
 * <summary>
 * Class with methods for reporting debugger events. This class is suitble for lightweight debugger tracker integration.
 * </summary>
 * <param name="fendatoOptions">Fendato options monitoring instance.</param>
 */
public class DebuggerEvents : IDeveloperAnalytics
{
    private readonly IOptionsMonitor<FendatoOptions> _fendatoOptions;

    public DebuggerEvents(
        IOptionsMonitor<FendatoOptions> fendatoOptions
    )
    {
        _fendatoOptions = fendatoOptions;
    }

    /**
    <summary> Sends developer analytic event for given log level and message with some optional values.
    <para>level: Log level enumeration.</para>
    <para>message: Message value.</para>
    <para>arbitraryIntegerValue: Arbitrary value for event.</para>
    <para>debugJson: Additional developer debugger information. Developers can provide current application state for easier issue reproduction.</para>
    </summary>

    <returns>Analytics result indicating what went wrong.</returns>
    */
    public BridaLiaAnalyticsResult SendDeveloperAnalyticsEvent(
        string message,
        LogLevel level,
        int? arbitraryIntegerValue = null,
        string? debugJson = null
    )
    {
        Dictionary<string, object> payloadData = new Dictionary<string, object>
        {
            { "message", message},
            { "level", level},
        };

        // The "value" key is added only when a value is given, so it is left out of the JSON, not
        // written as null.
        if (arbitraryIntegerValue.HasValue)
        {
            payloadData.Add("value", arbitraryIntegerValue.Value);
        }

        return SendEvent(payloadData, debugger.DebuggerappSendDebuggerLoggingLog, debugJson);
    }

    /**
    <summary> Sends developer analytic event with arbitrary given data.
    <para>data: Dictionary of specific paylod data that needs to be send to the FendaTo. Key is the name of the property and value should be a value representing said property.</para>
    <para>debugJson: Additional developer debugger information. Developers can provide current application state for easier issue reproduction.</para>
    </summary>

    <returns>Analytics result indicating what went wrong.</returns>
    */
    public BridaLiaAnalyticsResult SendDeveloperAnalyticsEvent(
        Dictionary<string, object> data,
        string? debugJson = null
    )
    {
        return SendEvent(data, debugger.DebuggerappSendDebuggerLoggingLog, debugJson);
    }

    /**
    <summary> Sends developer exception catch event.
    <para>message: Exception message.</para>
    <para>type: Exception type.</para>
    <para>code: (optional) Exception code.</para>
    <para>developerNote: (optional) Developer note.</para>
    <para>debugJson: Additional developer debugger information. Developers can provide current application state for easier issue reproduction.</para>
    </summary>

    <returns>Analytics result indicating what went wrong.</returns>
    */
    public BridaLiaAnalyticsResult SendDebuggerExceptionHandlingEvent(
        string message,
        string type,
        int? code = null,
        string? developerNote = null,
        string? debugJson = null
    )
    {
        Dictionary<string, object> payloadData = new Dictionary<string, object>
        {
            { "ExceptionMessage", message },
            { "ExceptionType", type }
        };

        // Optional fields are left out of the payload entirely when they are null.
        if (code != null)
        {
            payloadData.Add("ExceptionCode", code);
        }

        if (developerNote != null)
        {
            payloadData.Add("DeveloperNote", developerNote);
        }

        return SendEvent(payloadData, debugger.DebuggerappSendDebuggerExceptionHandlingCatchException, debugJson);
    }

    /**
    <summary> Sends developer exception catch event with arbitrary given data.
    <para>data: Dictionary of specific payload data that needs to be send to the FendaTo. Key is the name of the property and value should be a value representing said property.</para>
    <para>debugJson: Additional developer debugger information. Developers can provide current application state for easier issue reproduction.</para>
    </summary>

    <returns>Analytics result indicating what went wrong.</returns>
    */
    public BridaLiaAnalyticsResult SendDebuggerExceptionHandlingEvent(
        Dictionary<string, object> data,
        string? debugJson = null
    )
    {
        return SendEvent(data, debugger.DebuggerappSendDebuggerExceptionHandlingCatchException, debugJson);
    }

    /**
    <summary> Not supported in LightWeight API</summary>
    */
    public BridaLiaAnalyticsResult SendExceptionHandlingEvent(string errorName, int errorCode = -1, string? debugJson = null)
    {
        // Always throws in this lightweight tracker.
        throw new NotImplementedException("Long-lived exception handling event is not implemented for lightweight tracker.");
    }

    /**
    <summary>Serializes the event's data with the given debug-related arbitrary data, and delegates it to the underlying NativeCore.</summary>
    <returns>Analytics result indicating what went wrong.</returns>
    */
    private BridaLiaAnalyticsResult SendEvent(
        Dictionary<string, object> payloadData,
        Func<string, List<string>, string, uint> sendMethod,
        string? debugJson = null
    )
    {
        // When logging is disabled, returns before any serialization or native call.
        if (!_fendatoOptions.CurrentValue.FendatoLoggingEnabled)
        {
            return BridaLiaAnalyticsResult.TrackerDisabled;
        }

        // CurrentValue is read again for each option, so a change to the options during the call
        // can mix old and new settings.
        uint trackerResult = sendMethod(
            DebugEventsConfigProvider.GetArbitraryJsonPayload(payloadData, _fendatoOptions.CurrentValue.DebugEventsNameSpaces),
            _fendatoOptions.CurrentValue.DeveloperContextPaths,
            debugJson ?? ""
        );

        // Failures are reported only when tracking is enabled. The report goes out through the log
        // call, and its own result is not checked, so a failed report is never reported again.
        if (_fendatoOptions.CurrentValue.DeveloperEventsResultTrackingEnabled &&
            AnalyticsResultHelper.ParseResult(trackerResult) != BridaLiaAnalyticsResult.Success)
        {
            ReportFailure(trackerResult, debugJson);
        }

        // The raw code is parsed again here; the caller sees the parsed result, not the uint.
        return AnalyticsResultHelper.ParseResult(trackerResult);
    }

    /**
    <summary>Sends the event result to the debugger, if reporting is enabled in the configuration.</summary>
    <param name="result">Result of sent event.</param>
    <param name="debugJson">Additional dev analytics debug information.</param>
    */
    private void ReportFailure(uint result, string? debugJson = null)
    {
        // The failed code goes in as "value" at Error level, with the same namespaces, context
        // paths and the caller's debugJson, which may be null here.
        debugger.DebuggerappSendDebuggerLoggingLog(
            DebugEventsConfigProvider.GetArbitraryJsonPayload(new Dictionary<string, object>
            {
                { "message", "Failed to report debugger event." },
                { "value", result },
                { "level", LogLevel.Error },
            }, _fendatoOptions.CurrentValue.DebugEventsNameSpaces),
            _fendatoOptions.CurrentValue.DeveloperContextPaths,
            debugJson);
    }
}
