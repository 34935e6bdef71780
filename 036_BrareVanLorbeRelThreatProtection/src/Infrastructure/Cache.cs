/*
 * Wraps a named System.Runtime.Caching MemoryCache with typed reads and absolute-expiry writes.
 */
using System;
using System.Runtime.Caching;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Infrastructure;

internal sealed class Cache
{
    private readonly MemoryCache _memoryCache;

    public Cache(string name)
    {
        _memoryCache = new MemoryCache(name);
    }

    public T? GetValue<T>(string key)
    {
        var cachedValue = _memoryCache.Get(key);
        // Returns default both when the key is absent and when the stored object is not a T.
        return cachedValue is T value ? value : default;
    }

    public void AddValue(string key, object value, DateTimeOffset expiresAt)
    {
        // MemoryCache.Add keeps an existing entry under the same key instead of replacing it.
        _memoryCache.Add(key, value, expiresAt);
    }
}
