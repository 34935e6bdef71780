/*
 * Declares the methods for sending developer events, debugger exception-handling events and
 * exception events. Some overloads take separate fields and others take a ready-made dictionary.
 * Every method accepts an optional debug JSON string and returns a BridaLiaAnalyticsResult code
 * instead of a bare success flag.
 */
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.Core.Enums;

namespace BrareVan.FendaTo.Core.Interfaces
{
    public interface IDeveloperAnalytics
    {
        BridaLiaAnalyticsResult SendDeveloperAnalyticsEvent(string message, LogLevel level = LogLevel.Information,
            int? arbitraryIntegerValue = null,
            string debugJson = null);

        BridaLiaAnalyticsResult SendDeveloperAnalyticsEvent(Dictionary<string, object> data, string debugJson = null);

        BridaLiaAnalyticsResult SendDebuggerExceptionHandlingEvent(string message, string type,
            int? code = null,
            string developerNote = null,
            string debugJson = null);

        BridaLiaAnalyticsResult SendDebuggerExceptionHandlingEvent(Dictionary<string, object> data,
            string debugJson = null);

        BridaLiaAnalyticsResult SendExceptionHandlingEvent(string errorName, int errorCode = -1,
            string debugJson = null);
    }
}
