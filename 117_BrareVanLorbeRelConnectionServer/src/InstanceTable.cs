/*
 * Gives each distinct string key a dense zero-based index. The indexer turns an instance into its
 * key with the supplied function and assigns the next free index the first time that key appears,
 * while Add and AddBulk seed keys directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation
{
    public sealed class InstanceTable<T>
    {
        public string[] Keys => _table.Keys.ToArray();
        private readonly Dictionary<string, int> _table;
        private readonly Func<T, string> _toStringFunc;

        public InstanceTable(Func<T, string> toStringFunc)
        {
            _table = [];
            _toStringFunc = toStringFunc;
        }

        public int this[T instance] => IndexOf(instance);

        public void Add(string key)
        {
            _table.Add(key, _table.Count);
        }

        public void AddBulk(string[] keys)
        {
            int idx = 0;
            foreach (string key in keys)
            {
                _table.Add(key, idx);
                idx++;
            }
        }

        private int IndexOf(T instance)
        {
            string key = _toStringFunc(instance);
            if (_table.TryGetValue(key, out int result))
            {
                return result;
            }

            // A key not seen before gets the current count, so new keys receive 0, 1, 2 in order
            // with no gaps.
            result = _table.Count;
            _table[key] = result;

            return result;
        }
    }
}
