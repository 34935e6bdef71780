/*
 * Publishes a notification to the subscribers registered for its exact runtime type. Each live
 * subscriber is started through QueueHandler, and then all of their tasks are awaited together, so
 * handlers run concurrently. Entries whose targets have been collected are skipped and then pruned
 * from the shared dictionary.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Channels;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace BrareVan.Communication.InProcess.Courier;

/// <summary>
/// Publishes messages to subscribers.
/// </summary>
internal partial class EventCourier
{
    /// <summary>
    /// Keyed by exact notification type. Because the values are immutable lists, a publish iterates
    /// a snapshot while subscribes and unsubscribes swap in new lists.
    /// </summary>
    private readonly ConcurrentDictionary<Type, ImmutableList<WeakSubscriber>>
        _weakActions = new();

    private readonly ILogger<EventCourier> _logger;

    public EventCourier(
        ILogger<EventCourier> logger)
    {
        _logger = logger;
    }

    public Task Handle(object notification, in CancellationToken ct)
    {
        return notification is null
            ? throw new ArgumentNullException(nameof(notification))
            : PublishInternal(notification, ct);
    }

    private async Task PublishInternal(object notification, CancellationToken ct)
    {
        var notificationType = notification.GetType();

        // Lookup uses the exact runtime type, so subscribers to a base class or interface are not
        // reached.
        if (_weakActions.TryGetValue(notificationType, out var subscribers) == false)
        {
            return;
        }

        LogHandlingNotification(notificationType.Name);

        var tasks = new List<Task>();
        var cleanupRequired = false;

        foreach (var subscriber in subscribers)
        {
            if (subscriber.Target.TryGetTarget(out var handler) == false)
            {
                cleanupRequired = true;
                continue;
            }

            var task = await QueueHandler(subscriber, handler, notification, subscriber.Options, ct)
                .ConfigureAwait(false);
            tasks.Add(task);
        }

        if (cleanupRequired)
        {
            // Liveness is checked again here rather than reusing this loop's result, since the
            // list may have changed in the meantime.
            _weakActions.AddOrUpdate(
                notificationType,
                _ => [],
                (_, existingSubscribers) =>
                    existingSubscribers.RemoveAll(subscriber => subscriber.Target.TryGetTarget(out var _) == false));
        }

        if (tasks.Count > 0)
        {
            // If handlers fail, WhenAll throws only after all of them have finished, and the
            // finished log is then skipped.
            await Task.WhenAll(tasks).ConfigureAwait(false);
        }

        LogFinishedHandlingNotification(notificationType.Name);
    }

    [LoggerMessage(Level = LogLevel.Debug, Message = "Handling '{notification}'")]
    private partial void LogHandlingNotification(string notification);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Finished handling '{notification}'")]
    private partial void LogFinishedHandlingNotification(string notification);
}
