/*
 * Hands out a per-key duration that starts at an initial value, grows by a fixed step on each
 * later request and stops at a maximum. With initial 1s, increment 2s and max 4s, one key gets 1s,
 * 3s, 4s, 4s.
 */
using System;
using System.Collections.Concurrent;

namespace BrareVan.Communication.Pipes.Common
{
    internal sealed class GrowingTimeSpan<T>
    {
        private readonly ConcurrentDictionary<T, TimeSpan> _items;
        private readonly TimeSpan _initial;
        private readonly TimeSpan _increment;
        private readonly TimeSpan _max;

        public GrowingTimeSpan(TimeSpan initial, TimeSpan increment, TimeSpan max)
        {
            _items = new ConcurrentDictionary<T, TimeSpan>();
            _initial = initial;
            _increment = increment;
            _max = max;
        }

        internal TimeSpan GetNextFor(T item)
        {
            // A key seen for the first time gets the initial span and is recorded; later calls
            // read the stored span and advance it.
            if (_items.TryGetValue(item, out TimeSpan currentTimeSpan))
            {
                if (currentTimeSpan == _max)
                {
                    return currentTimeSpan;
                }

                TimeSpan nextTimeSpan = currentTimeSpan + _increment;
                if (nextTimeSpan > _max)
                {
                    nextTimeSpan = _max;
                }

                _items.TryUpdate(item, nextTimeSpan, currentTimeSpan);
                return nextTimeSpan;
            }

            _items.TryAdd(item, _initial);
            return _initial;
        }
    }
}
