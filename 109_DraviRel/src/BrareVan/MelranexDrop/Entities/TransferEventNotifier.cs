using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using BrareVan.MelranexDrop.Core.Logging;
using BrareVan.MelranexDrop.Core.MelranexDropEvents;

#nullable enable
namespace BrareVan.MelranexDrop.Entities;
/// <summary>
/// Contains methods to notify about all <see cref="IMelranexDropEvent"/> using specific implementation of <see cref="IMelranexDropEvents"/>
/// </summary>
public class TransferEventNotifier
{
    private readonly IMelranexDropLogging? _logger;
    /// <summary>
    /// Invoked when sender requests the transfer
    /// </summary>
    public event MelranexDropEventHandler<TransferRequestedEvent>? TransferRequested;
    /// <summary>
    /// Invoked when the transfer is successfully queued for sending
    /// </summary>
    public event MelranexDropEventHandler<TransferQueuedEvent>? TransferQueued;
    /// <summary>
    /// Invoked when the transfer was accepted on the receiving end
    /// </summary>
    public event MelranexDropEventHandler<TransferStartedEvent>? TransferStarted;
    /// <summary>
    /// Invoked when the transfer is paused
    /// </summary>
    public event MelranexDropEventHandler<TransferPausedEvent>? TransferPaused;
    /// <summary>
    /// Invoked on each transfer progress update event
    /// </summary>
    public event MelranexDropEventHandler<TransferProgressEvent>? TransferProgress;
    /// <summary>
    /// Invoked when the file is succesfully transferred
    /// </summary>
    public event MelranexDropEventHandler<TransferFinishedEvent>? TransferFinished;
    /// <summary>
    /// Invoked when the transfer is succesfully removed
    /// </summary>
    public event MelranexDropEventHandler<TransferRemovedEvent>? TransferRemoved;

    /// <summary>
    /// Not synchronized; Notify is expected to be called from one caller at a time.
    /// </summary>
    private readonly Dictionary<string, DateTimeOffset> _throttleTimes = new();
    private readonly TimeSpan _throttleTime = TimeSpan.FromMilliseconds(250);
    /// <summary>
    /// This Action gets invoked when transfer couldn't get started
    /// </summary>
    public Func<Task> OnNotStarted = () => Task.CompletedTask;

    /// <summary>
    /// Initializes <see cref="TransferEventNotifier"/>
    /// </summary>
    public TransferEventNotifier()
    {
    }

    /// <summary>
    /// Initializes <see cref="TransferEventNotifier"/> with some specific <see cref="IMelranexDropLogging"/>
    /// </summary>
    /// <param name="logger">
    /// Logger instance that will be used for logging internal norddrop library processes
    /// </param>
    public TransferEventNotifier(IMelranexDropLogging? logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Notifies about some specific event
    /// </summary>
    /// <param name="event"> Some specific event type </param>
    /// <exception cref="NotSupportedException"> Event is not supported </exception>
    internal Task Notify(IMelranexDropEvent @event)
    {
        switch (@event)
        {
            case TransferRequestedEvent transferRequest:
                return Invoke(TransferRequested, transferRequest);

            case TransferStartedEvent transferStart:
                return Invoke(TransferStarted, transferStart);

            case TransferFinishedEvent transferFinish:
                return Invoke(TransferFinished, transferFinish);

            case TransferProgressEvent transferProgress:
                // The key combines transfer and file ids, so each file in a transfer is throttled
                // on its own; other event kinds are never throttled.
                return Throttle($"{transferProgress.TransferId}-{transferProgress.FileId}",
                        TransferProgress, transferProgress);

            case TransferPausedEvent transferPause:
                return Invoke(TransferPaused, transferPause);

            case TransferQueuedEvent transferQueued:
                return Invoke(TransferQueued, transferQueued);

            case TransferRemovedEvent transferRemove:
                return Invoke(TransferRemoved, transferRemove);

            default:
                // Any event type not listed above throws instead of being ignored.
                throw new NotSupportedException($"Event {@event.GetType()} isn't supported");
        }
    }

    private Task Invoke<TEvent>(MelranexDropEventHandler<TEvent>? handler, TEvent @event)
        where TEvent : IMelranexDropEvent
    {
        // Each subscriber is called directly and all returned tasks are awaited together, so
        // handlers run concurrently. A handler that throws synchronously stops the remaining ones
        // from being started; the returned task faults if any handler task faults. With no
        // subscribers this completes at once.
        return handler == null
            ? Task.CompletedTask
            : Task.WhenAll(handler
                .GetInvocationList()
                .Cast<MelranexDropEventHandler<TEvent>>()
                .Select(x => x(@event))
                .ToArray());
    }

    private Task Throttle<TEvent>(string id, MelranexDropEventHandler<TEvent>? handler, TEvent @event)
        where TEvent : IMelranexDropEvent
    {
        // A progress event for a key fired less than 250 ms ago is dropped, not delayed, so the
        // last update inside a window is lost; the next event after the window passes through. For
        // example, events at 0, 100 and 300 ms deliver the first and the third.
        if (_throttleTimes.TryGetValue(id, out var invokeTime) && IsThrottling(invokeTime))
        {
            _logger?.Log(LogLevel.Debug, () => $"Throttled {@event.GetType().Name} for {id}");
            return Task.CompletedTask;
        }

        // The time is recorded before handlers run, so a slow or failing handler does not lengthen
        // or shorten the window.
        _throttleTimes[id] = DateTimeOffset.Now;
        // Expired keys are pruned on every progress event that is not throttled, so the dictionary
        // holds only files that reported progress within the last 250 ms. The entry just written
        // is fresh and is never pruned here.
        foreach (var throttledId in _throttleTimes
            .Where(x => !IsThrottling(x.Value))
            .Select(x => x.Key)
            .ToArray())
        {
            _throttleTimes.Remove(throttledId);
        }

        return Invoke(handler, @event);

        bool IsThrottling(DateTimeOffset invokeTime) => (DateTimeOffset.Now - invokeTime) < _throttleTime;
    }

    /// <summary>
    /// Called for the corresponding event type on specific event
    /// </summary>
    /// <param name="event"> Event for which handler was called </param>
    /// <typeparam name="TEvent"> Type of this specific event </typeparam>
    public delegate Task MelranexDropEventHandler<in TEvent>(TEvent @event) where TEvent : IMelranexDropEvent;
}
