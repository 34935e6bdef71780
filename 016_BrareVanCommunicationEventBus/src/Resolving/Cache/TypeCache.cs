/*
 * Caches closed generic handler types, so IEventHandler<> with event type E becomes
 * IEventHandler<E> and is built once per pair. If two threads race, TryAdd keeps the first entry
 * and each caller returns an equivalent type.
 */
using System.Collections.Concurrent;

namespace BrareVan.Communication.EventBus.Resolving.Cache;

internal static class TypeCache
{
    private static readonly ConcurrentDictionary<CacheKey, Type> _cachedTypes = [];

    public static Type GetHandlerType(Type eventType, Type openGenericHandlerType)
    {
        var key = new CacheKey(eventType, openGenericHandlerType);

        if (_cachedTypes.TryGetValue(key, out var handlerType))
        {
            return handlerType;
        }

        handlerType = openGenericHandlerType.MakeGenericType(eventType);

        _cachedTypes.TryAdd(key, handlerType);
        
        return handlerType;
    }
}
