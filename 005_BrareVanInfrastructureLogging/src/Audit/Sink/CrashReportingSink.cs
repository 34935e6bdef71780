/*
 * Turns each Serilog event into an audit record and publishes it through the injected publisher.
 * Emit hands the event to TryEmit, which builds the record with AuditLogEventFactory from the
 * stored formatter and sanitizer and then awaits the publish, so Emit returns before publishing
 * completes.
 */
using BrareVan.Communication.Ipc.Discovery.PubSub;
using BrareVan.Infrastructure.Logging.Audit.Events;
using Serilog.Core;
using Serilog.Debugging;
using Serilog.Events;
using Serilog.Formatting;
using BrareVan.Infrastructure.Logging.Sanitization;

namespace BrareVan.Infrastructure.Logging.Audit.Sink;

internal class CrashReportingSink : ILogEventSink
{
    private readonly IPublisher _publisher;
    private readonly ITextFormatter _formatter;
    private readonly ITextSanitizer _sanitizer;

    public CrashReportingSink(
        IPublisher publisher,
        ITextFormatter formatter,
        ITextSanitizer sanitizer)
    {
        _publisher = publisher;
        _formatter = formatter;
        _sanitizer = sanitizer;
    }

    public void Emit(LogEvent logEvent)
    {
        TryEmit(logEvent);
    }

    private async void TryEmit(LogEvent logEvent)
    {
        try
        {
            var auditLog = AuditLogEventFactory.Create(logEvent, _formatter, _sanitizer);
            await _publisher.Publish(auditLog, "").ConfigureAwait(false);
        }
        catch (Exception e)
        {
            // Failures while building or publishing are written to Serilog's SelfLog instead of
            // being rethrown.
            SelfLog.WriteLine("Error emitting audit log event", e);
        }
    }
}
