/*
 * Convenience overloads for registering an async event handler on an event facade. Each forwards
 * to the facade's Subscribe with options that carry a given synchronization context, no context,
 * or the caller's current one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.InProcess;

public static class EventBusExtensions
{
    public static void Subscribe<T>(
        this IEventFacade eventFacade,
        Func<T, CancellationToken, Task> handler,
        SynchronizationContext synchronizationContext)
    {
        eventFacade.Subscribe(handler, new SubscriberOptions { SynchronizationContext = synchronizationContext });
    }

    public static void Subscribe<T>(this IEventFacade eventFacade, Func<T, CancellationToken, Task> handler)
    {
        eventFacade.Subscribe(handler, SubscriberOptions.Default);
    }

    /// <summary>
    /// The options are built when this method runs, so they hold the context of the calling thread
    /// at subscription time.
    /// </summary>
    public static void SubscribeOnCurrent<T>(this IEventFacade eventFacade, Func<T, CancellationToken, Task> handler)
    {
        eventFacade.Subscribe(handler, SubscriberOptions.Current);
    }
}
