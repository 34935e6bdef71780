/*
 * Caches the handler interface closed over an event type, so MakeGenericType runs once per event
 * and open handler type pair; a type built in a racing duplicate call is discarded by TryAdd.
 */
using System;
using System.Collections.Concurrent;

namespace BrareVan.Communication.InProcess.Resolving.Cache;

/// <summary>
/// Caches creation of <see cref="openGenericHandlerType"/>
/// </summary>
internal static class TypeCache
{
    private static readonly ConcurrentDictionary<CacheKey, Type> _cachedTypes = new();

    public static Type GetHandlerType(Type eventType, Type openGenericHandlerType)
    {
        var key = new CacheKey(eventType, openGenericHandlerType);

        if (_cachedTypes.TryGetValue(key, out var type))
        {
            return type;
        }

        type = openGenericHandlerType.MakeGenericType(eventType);
        _ = _cachedTypes.TryAdd(key, type);
        return type;
    }
}
