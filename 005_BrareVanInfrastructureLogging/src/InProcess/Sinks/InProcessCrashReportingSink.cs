using System;
using Serilog.Core;
using Serilog.Debugging;
using Serilog.Events;

namespace BrareVan.Infrastructure.Logging.InProcess.Sinks;

internal class InProcessCrashReportingSink : ILogEventSink
{
    private readonly ICrashReporter _crashReporter;

    public InProcessCrashReportingSink(ICrashReporter crashReporter)
    {
        _crashReporter = crashReporter;
    }

    public void Emit(LogEvent logEvent)
    {
        // This only records the problem in SelfLog. Report is skipped when there is no exception.
        if (logEvent.Exception is null)
        {
            SelfLog.WriteLine("Exception object is null, cannot send a report");
            return;
        }

        _crashReporter.Report(logEvent.Exception);
    }
}
