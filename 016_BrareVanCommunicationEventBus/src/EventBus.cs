/*
 * Publishes an event by wrapping it in a Message. It then hands the message to the queue writer
 * with the given publish options and cancellation token, and logs it at Debug level once the write
 * has completed.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.EventBus.Processing;
using BrareVan.Communication.EventBus.Queue;

namespace BrareVan.Communication.EventBus;

internal partial class EventBus : IEventBus
{
    private readonly IQueueWriter _queueWriter;
    private readonly ILogger<EventBus> _logger;

    public EventBus(
        IQueueWriter queueWriter,
        ILogger<EventBus> logger)
    {
        _queueWriter = queueWriter;
        _logger = logger;
    }

    public async ValueTask Publish<T>(T message, PublishOptions options, CancellationToken ct)
    {
        ArgumentNullException.ThrowIfNull(message, nameof(message));

        var queuedMessage = new Message(message);
        await _queueWriter.Write(queuedMessage, options, ct)
            .ConfigureAwait(false);

        // This is logged only after Write completes, so a failed or cancelled write throws before
        // anything is logged.
        LogQueuedEventMessage(in queuedMessage);
    }

    [LoggerMessage(LogLevel.Debug, "Queued event {message}")]
    private partial void LogQueuedEventMessage(in Message message);
}
