// Stand-in for the Serilog.Sinks.EventLog package (not served): WriteTo.EventLog(source) writes each
// event to the Windows event log under the source; elsewhere, where there is no event log, to stderr.
using System.Diagnostics;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Serilog;

public static class EventLogSinkStandIn
{
    public static LoggerConfiguration EventLog(this LoggerSinkConfiguration sinkConfiguration, string source)
        => sinkConfiguration.Sink(new EventLogSink(source));

    private sealed class EventLogSink(string source) : ILogEventSink
    {
        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage() + (logEvent.Exception is null ? "" : Environment.NewLine + logEvent.Exception);
            if (!OperatingSystem.IsWindows())
            {
                Console.Error.WriteLine($"{source} [{logEvent.Level}] {message}");
                return;
            }

            var type = logEvent.Level >= LogEventLevel.Error ? EventLogEntryType.Error
                : logEvent.Level == LogEventLevel.Warning ? EventLogEntryType.Warning : EventLogEntryType.Information;
            System.Diagnostics.EventLog.WriteEntry(source, message, type);
        }
    }
}
