/*
 * Builds and caches a strongly typed delegate for the Handle method of a closed handler interface,
 * keyed by the event's runtime type and the open handler type, for use in reflective invocation.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess.Processing;

namespace BrareVan.Communication.InProcess.Resolving.Cache;

/// <summary>
/// Caches reflection <see cref="HandleMethodName"/> resolution
/// </summary>
internal static class HandlerDelegateCache
{
    private const string HandleMethodName = "Handle";

    private static readonly ConcurrentDictionary<CacheKey, Delegate> _delegates = new();

    public static Delegate Get(in Message message, Type openGenericHandlerType)
    {
        var eventType = message.Event.GetType();
        var cacheKey = new CacheKey(eventType, openGenericHandlerType);

        if (_delegates.TryGetValue(cacheKey, out var cachedDelegate))
        {
            return cachedDelegate;
        }

        var handlerType = TypeCache.GetHandlerType(eventType, openGenericHandlerType);

        var handleMethod = handlerType.GetMethod(HandleMethodName);

        if (handleMethod == null)
        {
            throw new InvalidOperationException($"{HandleMethodName} method not found on {handlerType}");
        }

        // The delegate is open over its instance: for IEventHandler<OrderCreated> it is
        // Func<IEventHandler<OrderCreated>, OrderCreated, CancellationToken, Task>, so
        // DynamicInvoke takes the handler as its first argument.
        var delegateType = typeof(Func<,,,>).MakeGenericType(handlerType, eventType, typeof(CancellationToken), typeof(Task));

        cachedDelegate = handleMethod.CreateDelegate(delegateType);

        // Concurrent misses may each build a delegate; TryAdd keeps the first one, while each
        // caller returns its own equivalent copy.
        _ = _delegates.TryAdd(cacheKey, cachedDelegate);
        return cachedDelegate;
    }
}
