/*
 * Publishing wraps a non-null payload in a Message and writes it to the queue writer with the
 * given options, then logs it. All the Publish overloads route to that path with default options.
 * Subscribing and unsubscribing are both passed straight to the courier, and subscribing uses its
 * weak registration.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess.Courier;
using BrareVan.Communication.InProcess.Processing;
using BrareVan.Communication.InProcess.Queue;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess;

internal partial class EventFacade : IEventFacade
{
    private readonly IQueueWriter _queueWriter;
    private readonly EventCourier _courier;
    private readonly ILogger<EventFacade> _logger;

    public EventFacade(IQueueWriter queueWriter, EventCourier courier, ILogger<EventFacade> logger)
    {
        _queueWriter = queueWriter;
        _courier = courier;
        _logger = logger;
    }

    public async Task Publish<T>(T message, PublishOptions options, CancellationToken ct)
    {
        // A null payload is rejected here, so nothing without a payload reaches the queue.
        ArgumentNullException.ThrowIfNull(message);

        var queuedMessage = new Message(message);
        await _queueWriter.Write(queuedMessage, options, ct).ConfigureAwait(false);
        // Logging happens only after the write completes, so a write that throws is never logged
        // as queued.
        LogQueuedEventMessage(queuedMessage);
    }

    public Task Publish<T>(T message, CancellationToken ct)
    {
        return Publish(message, PublishOptions.Default, ct);
    }

    public Task Publish<T>(T message)
    {
        return Publish(message, PublishOptions.Default, CancellationToken.None);
    }

    public Task PublishAsync<T>(T @event, CancellationToken token = default)
    {
        return Publish(@event, PublishOptions.Default, token);
    }

    /// <summary>
    /// Because this returns void, callers cannot observe when it completes. Any exception from the
    /// write, including cancellation, is caught and logged with the event type name, not rethrown.
    /// </summary>
    public async void PublishAndForget<T>(T @event, CancellationToken token = default)
    {
        try
        {
            await Publish(@event, PublishOptions.Default, token).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            LogErrorWhileWritingEventToQueue(typeof(T).Name, exception);
        }
    }

    public void Subscribe<T>(Func<T, CancellationToken, Task> handler, SubscriberOptions options)
    {
        _courier.SubscribeWeak(handler, options);
    }

    public void Unsubscribe<T>(Func<T, CancellationToken, Task> handler)
    {
        _courier.UnSubscribe(handler);
    }

    [LoggerMessage(LogLevel.Debug, "Queued event {message}")]
    private partial void LogQueuedEventMessage(in Message message);

    [LoggerMessage(LogLevel.Error, "Error while writing event '{EventName}' to the queue")]
    private partial void LogErrorWhileWritingEventToQueue(string eventName, Exception exception);
}
