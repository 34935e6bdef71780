/*
 * Turns each event into text with the supplied formatter. It stores that text with the event's
 * timestamp in MemoryLogCache.
 */
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Logging.InProcess.MemoryLogs;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;
using Serilog.Templates;

namespace BrareVan.Infrastructure.Logging.InProcess.Sinks;

internal class MemoryLogSink : ILogEventSink
{
    private readonly ITextFormatter _formatter;

    public MemoryLogSink(ITextFormatter formatter)
    {
        _formatter = formatter;
    }

    public void Emit(LogEvent logEvent)
    {
        // The original timestamp is kept apart from the text so the cache can sort by event time
        // rather than by arrival.
        var timestamp = logEvent.Timestamp;
        var render = _formatter.GetFormattedString(logEvent);
        MemoryLogCache.AddLogEvent(in timestamp, render);
    }
}
