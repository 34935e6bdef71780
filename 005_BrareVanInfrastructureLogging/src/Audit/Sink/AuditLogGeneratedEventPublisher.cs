using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Sanitization;
using Serilog.Events;
using Serilog.Formatting;

namespace BrareVan.Infrastructure.Logging.Audit.Sink;

/// <summary>
/// Publishes sanitized audit DTOs built from log events.
/// </summary>
internal class AuditLogGeneratedEventPublisher : IEventSourceEventPublisher
{
    private readonly ITextFormatter _formatter;
    private readonly ITextSanitizer _sanitizer;

    public AuditLogGeneratedEventPublisher(ITextFormatter formatter, ITextSanitizer sanitizer)
    {
        _formatter = formatter;
        _sanitizer = sanitizer;
    }

    public Task Publish(LogEvent logEvent, IEventSource eventSource, CancellationToken ct)
    {
        // Important: Cancellation (token) must be (and currently is) shutting down the app.
        // Before this, the event should be flushed and sent.
        var dto = AuditLogEventFactory.Create(logEvent, _formatter, _sanitizer);
        // The sink's token is not passed on, so disposing the sink does not cancel a publish
        // already running.
        return eventSource.Publish(dto, CancellationToken.None);
    }
}
