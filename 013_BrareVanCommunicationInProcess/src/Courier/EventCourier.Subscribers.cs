/*
 * Keeps per-notification-type lists of weakly held subscribers and invokes them by reflection. A
 * subscription stores the delegate's target in a WeakReference together with its MethodInfo, so
 * the list alone does not keep the target alive, and unsubscribing removes entries by matching
 * both. QueueHandler, called from the publish loop, either runs a handler inline or posts it to
 * the subscriber's SynchronizationContext.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Microsoft.Extensions.Logging;

namespace BrareVan.Communication.InProcess.Courier;

internal partial class EventCourier
{
    /// <summary>
    /// Target and MethodInfo together identify a subscription, and Options are carried along to
    /// each publish.
    /// </summary>
    private record struct WeakSubscriber(WeakReference<object> Target,
        MethodInfo MethodInfo,
        SubscriberOptions Options);

    public void SubscribeWeak<TNotification>(
        Func<TNotification, CancellationToken, Task> handler,
        SubscriberOptions options)
    {
        Subscribe<TNotification>(handler, options);
    }

    public void UnSubscribe<TNotification>(Func<TNotification, CancellationToken, Task> handler)
    {
        UnSubscribe<TNotification>((Delegate)handler);
    }

    private void Subscribe<TNotification>(Delegate subscriber,
        SubscriberOptions options
    )
    {
        var notificationType = typeof(TNotification);
        LogSubscribingToHandleNotification(notificationType.Name, subscriber.Target.GetType().Name);

        var weakSubscriber =
            new WeakSubscriber(new WeakReference<object>(subscriber.Target), subscriber.Method, options);

        // Lists are immutable, so the update lambda returns a new list. ConcurrentDictionary may
        // run it more than once under contention, which does no harm because it has no side
        // effects. Subscribing the same handler twice yields two entries.
        _weakActions.AddOrUpdate(
            notificationType,
            _ => [weakSubscriber],
            (_, subscribers) => subscribers.Add(weakSubscriber)
        );
    }

    private void UnSubscribe<TNotification>(Delegate handler)
    {
        var notificationType = typeof(TNotification);
        RemoveWeak(handler, notificationType);
    }

    private void RemoveWeak(Delegate handler, Type notificationType)
    {
        LogUnsubscribingHandlerHandlerForNotification(handler.Target.GetType().Name, notificationType.Name);

        // Only entries whose target is still alive and is the same instance with the same method
        // are removed. Collected entries stay until a publish prunes them. A type that was never
        // subscribed gets an empty list.
        _weakActions.AddOrUpdate(
            notificationType,
            _ => [],
            (_, existingSubscribers) =>
                existingSubscribers.RemoveAll(subscriber =>
                    subscriber.Target.TryGetTarget(out var target)
                    && target == handler.Target
                    && subscriber.MethodInfo == handler.Method
                )
        );
    }

    private static ValueTask<Task> QueueHandler(
        WeakSubscriber subscriber,
        object handler,
        object notification,
        SubscriberOptions options,
        CancellationToken ct)
    {
        var syncContext = options.SynchronizationContext;

        // Without a context the handler runs on the caller's thread before this returns, so an
        // exception it throws synchronously propagates out of the publish loop.
        if (syncContext is null)
        {
            var result = InvokeUnwrapped(subscriber, handler, notification, ct);
            return ValueTask.FromResult(result);
        }

        // RunContinuationsAsynchronously keeps code awaiting this task from running inside the
        // posted callback on the context.
        var tcs = new TaskCompletionSource<Task>(TaskCreationOptions.RunContinuationsAsynchronously);

        // The handler starts inside the posted callback; the returned task completes once it has
        // finished.
        syncContext.Post(_ =>
        {
            try
            {
                tcs.TrySetResult(InvokeUnwrapped(subscriber, handler, notification, ct));
            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
            }
        }, null);

        return ValueTask.FromResult(tcs.Task.Unwrap());
    }

    private static Task InvokeUnwrapped(WeakSubscriber subscriber, object handler, object notification, in CancellationToken ct)
    {
        try
        {
            return (Task)subscriber.MethodInfo.Invoke(handler, [notification, ct])!;
        }
        catch (TargetInvocationException ex) when (ex.InnerException is not null)
        {
            // Rethrows the handler's own exception with its original stack trace instead of the
            // reflection wrapper. The following throw is never reached.
            ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            throw;
        }
    }

    [LoggerMessage(Level = LogLevel.Debug, Message = "Subscribing '{name}' to handle '{notification}'")]
    private partial void LogSubscribingToHandleNotification(string notification, string name);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Unsubscribing '{handler}' handler for '{notification}' ")]
    private partial void LogUnsubscribingHandlerHandlerForNotification(string handler, string notification);
}
