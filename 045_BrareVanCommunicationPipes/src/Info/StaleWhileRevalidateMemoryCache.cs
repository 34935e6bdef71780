/*
 * Caches async factory results in memory with a stale-while-revalidate policy. GetAsync returns
 * fresh entries directly, returns stale ones while a fire-and-forget refresh runs, and otherwise
 * awaits RefreshAsync. RefreshAsync serializes factory calls per key through a semaphore kept in
 * _locks and stores each value with its fresh-until time. MemoryCache evicts entries when the
 * stale window ends, and eviction or Remove also drops the key's semaphore.
 */
#pragma warning disable CA1848
namespace BrareVan.Communication.Pipes.Info
{
    using System.Collections.Concurrent;
    using System.Collections.Specialized;
    using System.Runtime.Caching;
    using Microsoft.Extensions.Logging;

    internal class StaleWhileRevalidateMemoryCache : IDisposable
    {
        private readonly MemoryCache _cache;
        private readonly TimeSpan _ttl;
        private readonly TimeSpan _staleTtl;
        private readonly ILogger _logger;
        /// <summary>
        /// Holds one SemaphoreSlim per key, created on demand by RefreshAsync.
        /// </summary>
        private readonly ConcurrentDictionary<string, SemaphoreSlim> _locks =
            new ConcurrentDictionary<string, SemaphoreSlim>();
        private bool _disposed;

        public StaleWhileRevalidateMemoryCache(string name, TimeSpan ttl, TimeSpan staleTtl, ILogger logger)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            if (ttl <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(ttl), "TTL must be positive.");
            }

            if (staleTtl < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(staleTtl), "Stale TTL cannot be negative.");
            }

            _ttl = ttl;
            _staleTtl = staleTtl;
            _logger = logger;
            _cache = new MemoryCache(name, new NameValueCollection(), true);
        }

        /// <summary>
        /// The factory may return null.
        /// </summary>
        public async Task<T?> GetAsync<T>(string key, Func<Task<T?>> factory)
        {
            var entry = _cache.Get(key) as CacheEntry<T?>;
            if (entry != null)
            {
                // For example, with ttl 5 min and staleTtl 1 min, a value stored at t is fresh
                // until t+5 and served stale until t+6. After that it is evicted, and the next
                // call waits for the factory.
                if (entry.Expiry > DateTime.UtcNow)
                {
                    return entry.Value;
                }

                if (entry.Expiry.Add(_staleTtl) > DateTime.UtcNow)
                {
                    // return stale result and refresh concurrently in background thread
                    _ = SafeBackgroundRefresh(key, factory);

                    return entry.Value;
                }
            }

            // This line is reached when there is no entry, when the entry holds another type, or
            // when it is past the stale window. Factory exceptions propagate to the caller here.
            return await RefreshAsync(key, factory).ConfigureAwait(false);
        }

        /// <summary>
        /// Removes the cached value from the memory and returns its value.
        /// </summary>
        public T? Remove<T>(string key)
        {
            // A missing key or an entry of another type returns default, but in the second case
            // the entry has still been removed from the cache.
            if (_cache.Remove(key) is CacheEntry<T> entry)
            {
                _locks.TryRemove(key, out _);
                return entry.Value;
            }

            return default;
        }

        private async Task SafeBackgroundRefresh<T>(string key, Func<Task<T?>> factory)
        {
            try
            {
                await RefreshAsync(key, factory).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogWarning($"Cache refresh failed for key '{key}': {ex}");
            }
        }

        /// <summary>
        /// The factory may return null.
        /// </summary>
        private async Task<T?> RefreshAsync<T>(string key, Func<Task<T?>> factory)
        {
            var keyLock = _locks.GetOrAdd(key, _ => new SemaphoreSlim(1, 1));
            await keyLock.WaitAsync().ConfigureAwait(false);

            try
            {
                // This re-check happens after taking the lock. If another caller refreshed while
                // this one waited, its value is returned, so several stale readers lead to a
                // single factory call.
                var existing = _cache.Get(key) as CacheEntry<T>;
                if (existing != null)
                {
                    if (existing.Expiry > DateTime.UtcNow)
                    {
                        return existing.Value;
                    }
                }

                var value = await factory().ConfigureAwait(false);
                // Null results are not cached, so the next GetAsync for this key calls the factory
                // again.
                if (value is null)
                {
                    return default;
                }

                var freshUtil = DateTime.UtcNow.Add(_ttl);
                var staleUtil = freshUtil.Add(_staleTtl);
                // The entry is evicted at the end of the stale window, and the callback then
                // removes the key's semaphore.
                var policy = new CacheItemPolicy
                {
                    AbsoluteExpiration = new DateTimeOffset(staleUtil),
                    RemovedCallback = args => _locks.TryRemove(key, out _),
                };
                _cache.Set(key, new CacheEntry<T>(value, freshUtil), policy);

                return value;
            }
            finally
            {
                // The lock is released in finally, so a throwing factory cannot leave the key
                // locked.
                keyLock.Release();
            }
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _cache.Dispose();

            foreach (var itemLock in _locks.Values)
            {
                itemLock.Dispose();
            }

            _locks.Clear();
        }

        /// <summary>
        /// Expiry holds the fresh-until time; eviction happens at Expiry plus _staleTtl.
        /// </summary>
        private record CacheEntry<T>(T Value, DateTime Expiry);
    }
}
#pragma warning restore CA1848 // Use the LoggerMessage delegates
