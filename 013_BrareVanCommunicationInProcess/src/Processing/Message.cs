using BrareVan.Infrastructure.Logging.Extensions.Tracing;

namespace BrareVan.Communication.InProcess.Processing;

/// <summary>
/// Holds a message to be processed by <see cref="IMessageProcessor"/>
/// </summary>
/// <param name="Event">Event/Command to be processed</param>
internal readonly record struct Message(object Event)
{
    /// <summary>
    /// Captured when the message is created, on the publisher's thread, so the processing side logs
    /// the publisher's trace id.
    /// </summary>
    public readonly string CorrelationId = LoggingTraceIdContext.Id;

    public override string ToString()
        => $"'{Event.GetType().Name}', correlationId: {CorrelationId}";
}
