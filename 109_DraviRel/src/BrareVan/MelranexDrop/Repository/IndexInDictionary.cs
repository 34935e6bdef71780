/*
 * Groups values into lists under keys that a selector function computes, so several values can
 * share one key. Add creates a key's list on first use, Remove deletes the key once its list is
 * empty, and reads return array copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.MelranexDrop.Repository
{
    internal class IndexInDictionary<TKey, TVal>
    {
        private readonly Dictionary<TKey, List<TVal>> _index = new Dictionary<TKey, List<TVal>>();
        private readonly Func<TVal, TKey> _getKey;

        public IndexInDictionary(Func<TVal, TKey> getKey)
        {
            _getKey = getKey;
        }

        public void Clear()
        {
            _index.Clear();
        }

        public void Add(TVal item)
        {
            var key = _getKey(item);
            if(!_index.TryGetValue(key, out var keyCollection))
            {
                keyCollection = new List<TVal>();
                _index[key] = keyCollection;
            }
            keyCollection.Add(item);
        }

        public bool Remove(TVal item)
        {
            var key = _getKey(item);
            if (!_index.TryGetValue(key, out var keyCollection))
            {
                return false;
            }

            // List.Remove drops only the first equal item, so a value added twice needs two Remove
            // calls.
            var result = keyCollection.Remove(item);
            // Dropping emptied lists keeps Keys limited to keys that still hold at least one
            // value.
            if (keyCollection.Count == 0)
            {
                _index.Remove(key);
            }
            return result;
        }

        public TKey[] Keys => _index.Keys.ToArray();

        /// <summary>
        /// Builds a new array on each call, so callers cannot change the stored list; an unknown
        /// key yields an empty array instead of throwing.
        /// </summary>
        public TVal[] GetValues(TKey key)
        {
            if (!_index.TryGetValue(key, out var keyCollection))
            {
                return Array.Empty<TVal>();
            }
            else
            {
                if (keyCollection.Count == 0)
                {
                    return Array.Empty<TVal>();
                }
                else
                {
                    return keyCollection.ToArray();
                }
            }
        }

        public void RemoveKey(TKey key)
        {
            _index.Remove(key);
        }
    }
}
