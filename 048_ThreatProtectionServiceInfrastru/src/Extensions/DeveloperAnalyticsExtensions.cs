/*
 * Turns an exception and a caller message into one error-level analytics event, so every reported
 * failure has the same fixed string keys.
 */
using BrareVan.FendaTo.Core.Interfaces;
using System;
using System.Collections.Generic;

namespace ThreatProtectionService.Infrastructure.Extensions;

public static class DeveloperAnalyticsExtensions
{
    public static void SendExceptionEvent(
        this IDeveloperAnalytics developerAnalytics,
        string message,
        Exception exception
    )
    {
        developerAnalytics.SendDeveloperAnalyticsEvent(
            new Dictionary<string, object>
            {
                ["Message"] = message,
                ["Level"] = "Error",
                ["ExceptionType"] = exception.GetType().Name,
                ["ExceptionMessage"] = exception.Message,
                ["ExceptionStackTrace"] = exception.ToString(),
            }
        );
    }
}
