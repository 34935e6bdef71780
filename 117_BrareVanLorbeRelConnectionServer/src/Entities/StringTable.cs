/*
 * Interns strings, giving each distinct text the next index in Values, so that this[text] and
 * this[i] map between text and index. AddBulk interns an array in order and skips texts already
 * present.
 */
namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Entities;

public sealed class StringTable
{
    private readonly Dictionary<string, int> _table;

    public StringTable(int capacity = 50)
    {
        _table = new Dictionary<string, int>(capacity);
        Values = new List<string>(capacity);
    }

    public List<string> Values { get; }

    public string this[int i] => Values[i];

    public int this[string text] => IndexOf(text);

    public void AddBulk(string[] texts)
    {
        foreach (var t in texts)
        {
            IndexOf(t);
        }
    }

    private int IndexOf(string text)
    {
        if (_table.TryGetValue(text, out var i))
        {
            return i;
        }

        // The new index equals the list length before Add, which keeps Values[i] aligned with the
        // dictionary.
        i = Values.Count;
        _table[text] = i;
        Values.Add(text);
        return i;
    }
}
