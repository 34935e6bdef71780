/*
 * Wraps a published event together with the trace id that is current when the message is
 * constructed, so that the id travels with the event through the queue and into log lines.
 */
using System.Diagnostics.CodeAnalysis;
using BrareVan.Infrastructure.Logging.Extensions.Tracing;

namespace BrareVan.Communication.EventBus.Processing;

[SuppressMessage("Design",
    "CA1036:Override methods on comparable types",
    Justification = "Not intended to be compared")]
internal readonly record struct Message(object Event)
{
    public readonly string CorrelationId = LoggingTraceIdContext.Id;

    public override string ToString() => $"'{Event.GetType().Name}', correlationId: {CorrelationId}";
}
