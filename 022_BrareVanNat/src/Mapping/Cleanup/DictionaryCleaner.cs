/*
 * Removes dictionary entries matching a predicate in two passes, collecting keys first and
 * removing them after, since a Dictionary cannot change while it is enumerated.
 */
namespace BrareVan.Nat.Mapping.Cleanup;

internal class DictionaryCleaner<TKey, TValue>(Dictionary<TKey, TValue> dictionary)
{
    private readonly List<TKey> _toRemove = new();

    public TKey[] Cleanup(Func<KeyValuePair<TKey, TValue>, bool> filter)
    {
        _toRemove.Clear();
        foreach (var test in dictionary)
        {
            if (filter(test))
            {
                _toRemove.Add(test.Key);
            }
        }

        foreach (var key in _toRemove)
        {
            dictionary.Remove(key);
        }

        // Returns a copy of the removed keys, or an empty array when none matched.
        return _toRemove.Count != 0 ? _toRemove.ToArray() : [];
    }
}
