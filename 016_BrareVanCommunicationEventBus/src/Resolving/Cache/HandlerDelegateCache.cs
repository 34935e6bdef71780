/*
 * Builds and caches a delegate for each pair of runtime event type and open handler type. The
 * delegate calls the closed handler's Handle method, with the handler instance passed as its first
 * argument.
 */
using System.Collections.Concurrent;
using System.Reflection;
using BrareVan.Communication.EventBus.Processing;

namespace BrareVan.Communication.EventBus.Resolving.Cache;

internal static class HandlerDelegateCache
{
    private const string HandleMethodName = "Handle";

    private static readonly ConcurrentDictionary<CacheKey, Delegate> _delegates = [];

    public static Delegate Get(in Message message, Type openGenericHandlerType)
    {
        // Keyed on the event's runtime type, so a subclass gets its own delegate and closed
        // handler type.
        var eventType = message.Event.GetType();

        var key = new CacheKey(eventType, openGenericHandlerType);

        if (_delegates.TryGetValue(key, out var handlerDelegate))
        {
            return handlerDelegate;
        }

        var handlerType = TypeCache.GetHandlerType(eventType, openGenericHandlerType);

        var handleMethod = handlerType.GetMethod(HandleMethodName)
                ?? throw new InvalidOperationException($"Handle method not found on {handlerType}");

        // For IEventHandler<> and event type E this is Func<IEventHandler<E>, E,
        // CancellationToken, Task>. CreateDelegate throws if Handle does not match that shape.
        var delegateType = typeof(Func<,,,>).MakeGenericType(handlerType, eventType, typeof(CancellationToken), typeof(Task));
        handlerDelegate = handleMethod.CreateDelegate(delegateType);

        _delegates.TryAdd(key, handlerDelegate);
        return handlerDelegate;
    }
}
