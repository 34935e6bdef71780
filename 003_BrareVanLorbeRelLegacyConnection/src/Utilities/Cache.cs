/*
 * Keyed in-memory cache of asynchronously produced values. Fetch returns the stored value, or
 * awaits the factory and stores the result. A stored value is reloaded once its expiry passes, and
 * Invalidate drops a key so the next Fetch reloads it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.LegacyConnection.Common.Utilities;

public class Cache
{
    private class Entry
    {
        public object Value = null!;
        public DateTime? ExpirationTime;
    }
        
    private readonly Dictionary<string, Entry> _cache = new ();

    public async Task<T> Fetch<T>(string valueKey, Func<Task<T>> valueFactory, TimeSpan? expirationTime = null)
    {
        // A key fetched with one T and later with another throws InvalidCastException at the cast
        // below.
        var valueExists = _cache.TryGetValue(valueKey, out var cacheEntry);

        //add new entry if it does not exist
        if (!valueExists)
        {
            return await AddEntry(valueKey, valueFactory, expirationTime);
        }

        //remove expired entry & add new entry
        if (cacheEntry!.ExpirationTime != null && DateTime.Now > cacheEntry.ExpirationTime)
        {
            _cache.Remove(valueKey);
            return await AddEntry(valueKey, valueFactory, expirationTime);
        }

        // return value
        return (T)cacheEntry.Value;
    }

    public void Invalidate(string valueKey)
    {
        _cache.Remove(valueKey);
    }

    private async Task<T> AddEntry<T>(string valueKey, Func<Task<T>> valueFactory, TimeSpan? expirationTime)
    {
        var fetchedValue = await valueFactory();
        // The key is checked again after the await. If another Fetch stored it meanwhile, that
        // value is returned and this one discarded, so Add never sees a duplicate key.
        var valueExists = _cache.TryGetValue(valueKey, out var cacheEntry);
        if (valueExists)
        {
            return (T)cacheEntry!.Value;
        }

        _cache.Add(valueKey, new Entry
        {
            Value = fetchedValue!,
            ExpirationTime = DateTime.Now + expirationTime
        });

        return fetchedValue;
    }
}
