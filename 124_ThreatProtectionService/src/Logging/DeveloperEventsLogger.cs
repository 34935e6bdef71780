/*
 * Forwards log entries at or above a configured level to a developer-analytics sink as one
 * pipe-delimited string. Each call records whether delivery succeeded, keeping a streak of
 * consecutive failures. When the streak passes the limit, the logger stops sending for the rest of
 * its lifetime. Scopes are not supported.
 */
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.BridaLia;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.FendaTo.Core.Interfaces;
using Enums = BrareVan.FendaTo.Core.Enums;
using System;

namespace ThreatProtectionService.Logging;

internal enum CountOperation
{
    Reset,
    Increment
}

internal sealed class DeveloperEventsLogger : ILogger
{
    /// <summary>
    /// With four consecutive failures the count is 4, still under the limit; the tenth failure
    /// makes it 10, which exceeds 9 and disables sending.
    /// </summary>
    private const int ExceptionLimit = 9;

    private readonly string _name;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly DeveloperEventsConfiguration _config;
    private int _exceptionCount = 0;
    /// <summary>
    /// Never cleared once set, so the instance stays silent until it is recreated.
    /// </summary>
    private bool _exceptionLimitReached = false;

    public DeveloperEventsLogger(string name, IDeveloperAnalytics developerAnalytics, DeveloperEventsConfiguration config)
    {
        _name = name;
        _developerAnalytics = developerAnalytics;
        _config = config;
    }

    public IDisposable? BeginScope<TState>(TState state)
        => null;

    public bool IsEnabled(LogLevel logLevel)
        => logLevel >= _config.LogLevelMin;

    public void Log<TState>(
        LogLevel logLevel,
        EventId eventId,
        TState state,
        Exception? exception,
        Func<TState, Exception?, string> formatter)
    {
#pragma warning disable CA1068
        // Checking the cutoff first avoids formatting messages that will not be sent.
        if (this._exceptionLimitReached || !this.IsEnabled(logLevel))
        {
            return;
        }

        string renderedMessage = formatter(state, exception);

        // For example, a warning from a logger named Scan becomes "Warning|Scan|text".
        string message = $"{logLevel}|{_name}|{renderedMessage}";

        // Starts as Reset so that only a failed result or a thrown exception extends the streak.
        var countOperation = CountOperation.Reset;

        try
        {
            var result = _developerAnalytics.SendDeveloperAnalyticsEvent(message, logLevel);

            // Both sent and ignored (disabled via feature config) count as delivered and reset the
            // failure streak.
            if (result != Enums.BridaLiaAnalyticsResult.Success
                && result != Enums.BridaLiaAnalyticsResult.DisabledViaFeatureConfig)
            {
                countOperation = CountOperation.Increment;
            }
        }
        catch
        {
            // Sink exceptions are swallowed so that logging never throws to the caller.
            countOperation = CountOperation.Increment;
        }

        if (countOperation == CountOperation.Increment)
        {
            this._exceptionCount++;
        }
        else if (countOperation == CountOperation.Reset)
        {
            this._exceptionCount = 0;
        }

        if (this._exceptionCount > DeveloperEventsLogger.ExceptionLimit)
        {
            this._exceptionLimitReached = true;
        }
#pragma warning restore CA1068
    }
}
