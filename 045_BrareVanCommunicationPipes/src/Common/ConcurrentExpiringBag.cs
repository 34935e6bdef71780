/*
 * Thread-safe set whose items stay present only until a deadline fixed when they are added. The
 * lifetime comes from a GrowingTimeSpan, so an item that expires and is added again is kept
 * longer. Expiry is checked lazily: only Contains notices a passed deadline and removes the entry.
 */
using System;
using System.Collections.Concurrent;

namespace BrareVan.Communication.Pipes.Common
{
    /// <summary>
    /// Items which expire after certain time, once added to the bag.
    /// </summary>
    internal sealed class ConcurrentExpiringBag<T>
    {
        private readonly GrowingTimeSpan<T> _growingTime;
        private readonly ConcurrentDictionary<T, DateTime> _items;

        public ConcurrentExpiringBag(GrowingTimeSpan<T> growingTime)
        {
            _items = new ConcurrentDictionary<T, DateTime>();
            _growingTime = growingTime;
        }

        /// <summary>
        /// Returns false when the item is already present and leaves its earlier deadline in place.
        /// </summary>
        public bool TryAdd(T item)
        {
            return _items.TryAdd(
                item,
                DateTime.UtcNow.Add(_growingTime.GetNextFor(item)));
        }

        public bool Contains(T item)
        {
            DateTime nowPoint = DateTime.UtcNow;

            if (_items.TryGetValue(item, out DateTime untrustedUntilPoint))
            {
                // The comparison is strict, so at exactly the deadline the item still counts as
                // present.
                if (nowPoint > untrustedUntilPoint)
                {
                    _ = _items.TryRemove(item, out _);
                    return false;
                }

                return true;
            }

            return false;
        }
    }
}
