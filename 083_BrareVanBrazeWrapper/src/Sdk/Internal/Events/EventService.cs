/*
 * Queues events and sends them to the data endpoint in batches, using a one-shot timer that
 * re-arms itself every BatchInterval while there is work. _isTimerActive records whether that
 * cycle is running. The first SendEvent after an idle period sets it, arms the timer and sends at
 * once, and later events wait for the next tick. A tick that finds the queue empty clears the flag
 * so the cycle stops. A batch that fails is requeued whole and retried on a later tick.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Http.Builders;
using BrareVan.BrazeWrapper.Http.Extensions;
using BrareVan.BrazeWrapper.Models.Abstract;
using BrareVan.BrazeWrapper.Models.Events;
using BrareVan.BrazeWrapper.Models.Types;
using BrareVan.BrazeWrapper.Sdk.Configuration.Internal;
using BrareVan.BrazeWrapper.Sdk.Extensions;

namespace BrareVan.BrazeWrapper.Sdk.Internal.Events;

internal sealed class EventService : IEventService, IDisposable
{
    internal static readonly TimeSpan BatchInterval = TimeSpan.FromSeconds(10);

    private readonly IBrazeSdkConfigurationProvider _configurationProvider;
    private readonly HttpRequestBuilder _httpRequestBuilder;
    private readonly EventBatcher _batcher;
    private readonly ILogger<EventService> _logger;
    private readonly ITimer _timer;

    /// <summary>
    /// 0 means idle and 1 means a tick is scheduled; it changes only through Interlocked, so only
    /// one of several concurrent first senders arms the timer.
    /// </summary>
    private int _isTimerActive;

    public EventService(
        IBrazeSdkConfigurationProvider configurationProvider,
        HttpRequestBuilder httpRequestBuilder,
        EventBatcher batcher,
        TimeProvider timeProvider,
        ILogger<EventService> logger)
    {
        _configurationProvider = configurationProvider;
        _httpRequestBuilder = httpRequestBuilder;
        _batcher = batcher;
        _logger = logger;

        // Created with infinite due time and period, so it never fires until Change arms it, and
        // each Change schedules exactly one tick.
        _timer = timeProvider.CreateTimer(TimerCallback, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
    }

    /// <summary>
    /// Returns a completed task right after queuing, so send failures never reach this caller; ct
    /// is checked only before queuing.
    /// </summary>
    public Task SendEvent<T>(EventName eventName, T eventData, CancellationToken ct)
        where T : BaseEventData
    {
        ct.ThrowIfCancellationRequested();

        var config = _configurationProvider.GetConfiguration();
        _batcher.Enqueue(CreateEvent(eventName, eventData, config));

        if (Interlocked.CompareExchange(ref _isTimerActive, 1, 0) == 0)
        {
            _timer.Change(BatchInterval, Timeout.InfiniteTimeSpan);
            // Not awaited: the immediate send runs in the background and its outcome is passed to
            // SafeIgnore.
            SendQueuedEvents(CancellationToken.None).SafeIgnore(_logger);
        }

        return Task.CompletedTask;
    }

    public async Task SendEventImmediately<T>(EventName eventName, T eventData, CancellationToken ct)
        where T : BaseEventData
    {
        ct.ThrowIfCancellationRequested();

        var config = _configurationProvider.GetConfiguration();
        _batcher.Enqueue(CreateEvent(eventName, eventData, config));

        if (Interlocked.CompareExchange(ref _isTimerActive, 1, 0) == 0)
        {
            _timer.Change(BatchInterval, Timeout.InfiniteTimeSpan);
        }

        // Unlike SendEvent, this awaits the send with the caller's token, so a failure surfaces
        // here after the batch has been requeued.
        await SendQueuedEvents(ct).ConfigureAwait(false);
    }

    public Task FlushEvents(CancellationToken ct) => SendQueuedEvents(ct);

    private static EventPayload<T> CreateEvent<T>(
        EventName eventName,
        T eventData,
        BrazeConfiguration config)
        where T : BaseEventData => new(eventName)
        {
            Data = eventData,
            Time = DateTimeOffset.UtcNow,
            SessionId = config.SessionId,
            UserId = config.UserId
        };

    private void TimerCallback(object? _) => HandleTimerTick().SafeIgnore(_logger);

    private async Task HandleTimerTick()
    {
        var toSend = _batcher.TakePending();
        if (toSend.Length == 0)
        {
            Interlocked.Exchange(ref _isTimerActive, 0);
            return;
        }

        // Re-arms before sending so the cycle continues even if this send fails.
        _timer.Change(BatchInterval, Timeout.InfiniteTimeSpan);
        await SendBatch(toSend, CancellationToken.None).ConfigureAwait(false);
    }

    private async Task SendQueuedEvents(CancellationToken ct)
    {
        var toSend = _batcher.TakePending();
        var willSend = toSend.Length > 0;
        try
        {
            await SendBatch(toSend, ct).ConfigureAwait(false);
        }
        finally
        {
            // Runs on success and failure alike, so a requeued batch is retried on the next tick
            // rather than waiting for a new event.
            if (willSend)
            {
                _timer.Change(BatchInterval, Timeout.InfiniteTimeSpan);
                Interlocked.Exchange(ref _isTimerActive, 1);
            }
        }
    }

    private async Task SendBatch(BaseEventPayload[] events, CancellationToken ct)
    {
        if (events.Length == 0)
        {
            return;
        }

        try
        {
            using var responsePayload = await _httpRequestBuilder
                    .PostTo("api/v3/data/")
                    .WithEventRequestPayload()
                    .WithEvents(events)
                    .Execute(ct)
                    .ThrowIfError(ct)
                    .ConfigureAwait(false);
        }
        catch
        {
            // The catch also covers cancellation, so a cancelled flush puts its events back
            // instead of dropping them.
            _batcher.Requeue(events);
            throw;
        }
    }

    public void Dispose() => _timer.Dispose();
}
