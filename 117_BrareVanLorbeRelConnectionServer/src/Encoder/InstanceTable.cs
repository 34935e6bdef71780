/*
 * Maps string keys to dense integer indices. Add gives each key the current count as its index.
 * The indexer turns an instance into a key with the supplied function and returns that key's
 * index, storing an unseen key under the next free index.
 */
namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Encoder;

public sealed class InstanceTable<T>
{
    private readonly Dictionary<string, int> _table;
    private readonly Func<T, string> _toStringFunc;

    public InstanceTable(Func<T, string> toStringFunc)
    {
        _table = [];
        _toStringFunc = toStringFunc;
    }

    public string[] Keys => [.._table.Keys];

    public int this[T instance] => IndexOf(instance);

    public void Add(string key)
    {
        // A duplicate key makes Dictionary.Add throw ArgumentException.
        _table.Add(key, _table.Count);
    }

    public void AddBulk(string[] keys)
    {
        var i = 0;
        foreach (var key in keys)
        {
            // Indices count from 0 by array position, whatever is already stored.
            _table.Add(key, i);
            i++;
        }
    }

    private int IndexOf(T instance)
    {
        var key = _toStringFunc(instance);
        if (_table.TryGetValue(key, out var i))
        {
            return i;
        }

        i = _table.Count;
        _table[key] = i;
        return i;
    }
}
