/*
 * Routes client events to typed C# events, one per event kind. Notify picks the event by the
 * runtime type of the incoming object and runs all its subscribers together. Progress events are
 * throttled per transfer file: one arriving within 250 ms of the last delivered one for the same
 * key is dropped. The throttle keeps last delivery times in a dictionary that is pruned on each
 * delivery.
 */
using Microsoft.Extensions.Logging;

using DraviRel.MelranexDrop.Client.Core.Logging;
using DraviRel.MelranexDrop.Client.Core.MelranexDropEvents;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DraviRel.MelranexDrop.Client.Entities
{
    public class TransferEventNotifier
    {
        public delegate Task MelranexDropEventHandler<in TEvent>(TEvent @event) where TEvent : IMelranexDropEvent;

        private readonly IMelranexDropLogging? _logger;

        public event MelranexDropEventHandler<TransferRequestedEvent>? TransferRequested;

        public event MelranexDropEventHandler<TransferQueuedEvent>? TransferQueued;

        public event MelranexDropEventHandler<TransferStartedEvent>? TransferStarted;

        public event MelranexDropEventHandler<TransferPausedEvent>? TransferPaused;

        public event MelranexDropEventHandler<TransferProgressEvent>? TransferProgress;

        public event MelranexDropEventHandler<TransferFinishedEvent>? TransferFinished;

        public event MelranexDropEventHandler<TransferRemovedEvent>? TransferRemoved;

        /// <summary>
        /// Last delivery time per "transferId-fileId" key. Only delivered events update it, and
        /// entries older than the throttle window are removed.
        /// </summary>
        private readonly Dictionary<string, DateTimeOffset> _throttleTimes = new();

        // Progress events can be emitted very rapidly and are largely redundant,
        // so they are throttled per transfer file.

        private readonly TimeSpan _throttleTime = TimeSpan.FromMilliseconds(250);

        /// <summary>
        /// Public callback that defaults to returning an already completed task, so calling it
        /// without replacing it does nothing.
        /// </summary>
        public Func<Task> OnNotStarted = ()
            =>
        {
            return Task.CompletedTask;
        };

        public TransferEventNotifier()
        {
        }

        public TransferEventNotifier(IMelranexDropLogging logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Unknown event types throw NotSupportedException. Only TransferProgressEvent passes
        /// through Throttle; the others are delivered every time.
        /// </summary>
        internal Task Notify(IMelranexDropEvent @event)
            => @event switch
            {
                TransferRequestedEvent e => Invoke(TransferRequested, e),
                TransferStartedEvent e => Invoke(TransferStarted, e),
                TransferFinishedEvent e => Invoke(TransferFinished, e),
                // Transfer progress events can be emitted rapidly, so they are throttled
                TransferProgressEvent e => Throttle($"{e.TransferId}-{e.FileId}", TransferProgress, e),
                TransferPausedEvent e => Invoke(TransferPaused, e),
                TransferQueuedEvent e => Invoke(TransferQueued, e),
                TransferRemovedEvent e => Invoke(TransferRemoved, e),
                _ => throw new NotSupportedException($"Event {@event.GetType()} isn't supported"),
            };

        /// <summary>
        /// With no subscribers, returns a completed task.
        /// </summary>
        private Task Invoke<TEvent>(MelranexDropEventHandler<TEvent>? handler, TEvent @event) where TEvent : IMelranexDropEvent
        {
            if (handler is null)
            {
                return Task.CompletedTask;
            }

            // Each subscriber is called directly and Task.WhenAll joins their tasks, so the result
            // completes only when all finish and faults if any fails. A subscriber that throws
            // before returning its task stops the ones after it from being called.
            return Task.WhenAll(handler.GetInvocationList()
                                       .Cast<MelranexDropEventHandler<TEvent>>()
                                       .Select(x => x(@event))
                                       .ToArray());
        }

        /// <summary>
        /// Delivers the event only if nothing was delivered for this id within the throttle window.
        /// </summary>
        private Task Throttle<TEvent>(string id, MelranexDropEventHandler<TEvent>? handler, TEvent @event) where TEvent : IMelranexDropEvent
        {
            // A dropped event does not refresh the stored time. With events at 0, 100 and 300 ms,
            // the first is delivered, the second dropped and the third delivered, since 300 ms
            // since the last delivery is past 250.
            if (_throttleTimes.TryGetValue(id, out var invokeTime) && IsThrottling(invokeTime))
            {
                _logger?.Log(LogLevel.Debug, () => $"Throttled {@event.GetType().Name} for {id}");

                return Task.CompletedTask;
            }

            // The time is recorded before pruning so the entry just written is inside the window
            // and survives.
            _throttleTimes[id] = DateTimeOffset.Now;

            // The keys are copied to an array first, because removing entries while enumerating
            // the dictionary would throw.
            foreach (var key in _throttleTimes.Where(x => !IsThrottling(x.Value))
                                              .Select(x => x.Key)
                                              .ToArray()
            )
            {
                _ = _throttleTimes.Remove(key);
            }

            return Invoke(handler, @event);

            // Compares against the current time each call, so an entry ages out of the window
            // without any timer.
            bool IsThrottling(DateTimeOffset invokeTime) => DateTimeOffset.Now - invokeTime < _throttleTime;
        }
    }
}
