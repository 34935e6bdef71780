/*
 * Lets objects subscribe to notification types without the courier keeping them alive, and fans
 * each notification out to the matching subscribers when the mediator calls Handle. Subscribe
 * stores only a weak reference to the delegate's target plus its MethodInfo, in an immutable list
 * per notification type. HandleNotification reads a snapshot of that list, invokes each live
 * subscriber by reflection, and awaits the returned tasks one by one or together, as
 * CourierOptions says. Dead entries found along the way are pruned afterwards, and every change to
 * the shared map swaps in a whole new list.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Reflection;

namespace BrareVan.Communication.InProcess.Courier;

internal sealed partial class MediatRCourier : ICourier, INotificationHandler<INotification>
{
    /// <summary>
    /// Keyed by the exact notification type. Lists are never mutated in place, so a handler
    /// enumerating one is unaffected by concurrent subscribe or unsubscribe calls.
    /// </summary>
    private readonly ConcurrentDictionary<Type, ImmutableList<WeakSubscriber>> _weakActions;
    private readonly CourierOptions _options;
    private readonly ILogger<MediatRCourier> _logger;

    public MediatRCourier(CourierOptions options, ILogger<MediatRCourier> logger)
    {
        _weakActions = new();
        _options = options;
        _logger = logger;
    }

    /// <summary>
    /// Rejects a null notification up front; the real work happens in HandleNotification.
    /// </summary>
    public Task Handle(INotification? notification, CancellationToken cancellationToken)
    {
        if (notification is null)
            throw new ArgumentNullException(nameof(notification));

        return HandleNotification(notification, cancellationToken);
    }

    /// <summary>
    /// Always records NeedsToken = true, so the handler is later invoked with both the notification
    /// and the token.
    /// </summary>
    public void SubscribeWeak<TNotification>(Func<TNotification, CancellationToken, Task> handler)
        where TNotification : INotification
    {
        Subscribe<TNotification>((handler, true));
    }

    public void UnSubscribe<TNotification>(Func<TNotification, CancellationToken, Task> handler)
        where TNotification : INotification
    {
        // The cast selects the private overload, which matches entries on the delegate's Target
        // and Method.
        UnSubscribe<TNotification>((Delegate)handler);
    }

    /// <summary>
    /// Subscribing the same handler twice adds two entries, and both are invoked for each
    /// notification.
    /// </summary>
    private void Subscribe<TNotification>((Delegate Handler, bool NeedsToken) subscriber)
        where TNotification : INotification
    {
        var notificationType = typeof(TNotification);
        LogSubscribingToHandleNotification(notificationType.Name, subscriber.Handler.Target.GetType().Name);
        var weakSubscriber = new WeakSubscriber(
            new(subscriber.Handler.Target),
            subscriber.Handler.Method,
            subscriber.NeedsToken);

        // Creates a one-item list or appends to the existing one; Add returns a new list, so a
        // retried update leaves nothing half-changed.
        _weakActions.AddOrUpdate(
            notificationType,
            _ => ImmutableList.Create(weakSubscriber),
            (_, subscribers) => subscribers.Add(weakSubscriber));
    }

    private void UnSubscribe<TNotification>(Delegate handler)
        where TNotification : INotification
    {
        var notificationType = typeof(TNotification);
        RemoveWeak(handler, notificationType);
    }

    private void RemoveWeak(Delegate handler, Type notificationType)
    {
        LogUnsubscribingHandlerHandlerForNotification(handler.Target.GetType().Name, notificationType.Name);
        // An unknown type gets an empty list stored. Every live entry with the same target and
        // method is removed, and collected entries never match, so they wait for the cleanup in
        // HandleNotification.
        _weakActions.AddOrUpdate(
            notificationType,
            _ => ImmutableList<WeakSubscriber>.Empty,
            (_, existingSubscribers) => existingSubscribers.RemoveAll(subscriber =>
                subscriber.Target.TryGetTarget(out var target) &&
                target == handler.Target &&
                subscriber.MethodInfo == handler.Method));
    }

    private async Task HandleNotification(INotification notification, CancellationToken ct)
    {
        var notificationType = notification.GetType();
        LogHandlingNotification(notificationType.Name);
        // Lookup uses the runtime type, so subscribers to a base type or interface are not
        // reached.
        if (!_weakActions.TryGetValue(notificationType, out var subscribers))
        {
            subscribers = ImmutableList<WeakSubscriber>.Empty;
        }

        List<Task> tasks = new();
        var cleanupRequired = false;
        foreach (var (target, methodInfo, needsToken) in subscribers)
        {
            // The subscriber was collected: skip it and prune the list after the loop.
            if (!target.TryGetTarget(out var subscriberInstance))
            {
                cleanupRequired = true;
                continue;
            }

            // Argument count must match the subscribed method's signature, hence the NeedsToken
            // flag.
            var args = needsToken ? new object[] { notification, ct } : new object[] { notification };
            // A method that returns no Task, such as a void one, is treated as finished.
            // Exceptions thrown by Invoke arrive wrapped in TargetInvocationException and stop the
            // loop.
            if (methodInfo.Invoke(subscriberInstance, args) is not Task task)
            {
                continue; // Subscriber does not return a Task, nothing to wait for.
            }

            // With UseTaskWhenAll, every subscriber is started before any is awaited; otherwise
            // each finishes before the next starts.
            if (_options.UseTaskWhenAll)
            {
                tasks.Add(task);
            }
            else
            {
                await task.ConfigureAwait(_options.CaptureThreadContext);
            }
        }

        if (cleanupRequired)
        {
            // Rechecks the current list rather than the snapshot, so subscribers added during
            // handling survive and only collected ones are dropped.
            _weakActions.AddOrUpdate(
                notificationType,
                _ => ImmutableList<WeakSubscriber>.Empty,
                (_, existingSubscribers) =>
                    existingSubscribers.RemoveAll(subscriber => !subscriber.Target.TryGetTarget(out var _)));
        }

        if (tasks.Count > 0)
        {
            await Task.WhenAll(tasks).ConfigureAwait(_options.CaptureThreadContext);
        }

        LogFinishedHandlingNotification(notificationType.Name);
    }

    /// <summary>
    /// Source-generated logging methods; placeholders are bound by parameter name, not position.
    /// </summary>
    [LoggerMessage(LogLevel.Debug, "Handling '{notification}'")]
    private partial void LogHandlingNotification(string notification);

    [LoggerMessage(LogLevel.Debug, "Finished handling '{notification}'")]
    private partial void LogFinishedHandlingNotification(string notification);

    [LoggerMessage(LogLevel.Debug, "Unsubscribing '{handler}' handler for '{notification}' ")]
    private partial void LogUnsubscribingHandlerHandlerForNotification(string handler, string notification);

    /// <summary>
    /// Callers pass the type name first, so 'name' receives the handler type name.
    /// </summary>
    [LoggerMessage(LogLevel.Debug, "Subscribing '{name}' to handle '{notification}'")]
    private partial void LogSubscribingToHandleNotification(string notification, string name);

    /// <summary>
    /// Value equality over the three fields.
    /// </summary>
    private record struct WeakSubscriber(
        WeakReference<object> Target,
        MethodInfo MethodInfo,
        bool NeedsToken);}
