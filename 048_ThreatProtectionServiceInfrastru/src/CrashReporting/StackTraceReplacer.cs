/*
 * Bugsnag callback that rewrites stack traces. For each exception whose Data holds a string
 * "StackTraceReplacement", it parses that string as CSV method-call records, drops those in .NET
 * Services namespaces, and writes the rest as the payload's stacktrace. Exceptions without the
 * entry, or with a non-string value, keep their original trace.
 */
using Bugsnag.Payload;
using BrareVan.ErrorDrain.Types;
using System.Linq;

namespace ThreatProtectionService.Infrastructure.CrashReporting;

public static class StackTraceReplacer
{
    public static void Middleware(Report report)
    {
        foreach (var exception in report.Event.Exceptions)
        {
            if (exception.OriginalException.Data.Contains("StackTraceReplacement"))
            {
                if (exception.OriginalException.Data["StackTraceReplacement"] is string stackTrace)
                {
                    // Trim .NET Services stack from Bugsnag reports
                    var trimmedStackTrace = MethodCallInfo.FromCSV(stackTrace)
                        .Where(i => !i.IsDotnetServicesNamespace())
                        .Select(i => new StackTraceLine(i.FileName, i.LineNumber, i.MethodSignature, false))
                        .ToArray();

                    // Overwrites the stacktrace Bugsnag built from the exception.
                    exception.AddToPayload("stacktrace", trimmedStackTrace);
                    continue;
                }
            }
        }
    }
}
