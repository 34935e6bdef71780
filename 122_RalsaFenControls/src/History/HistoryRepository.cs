using System.Collections.Generic;

namespace RalsaFen.Controls.History;

/// <summary>
/// Navigation history as a stack: the last added item is the first popped.
/// </summary>
public class HistoryRepository : IHistoryRepository
{
    private readonly Stack<object> _items = new();

    public void Clear() => _items.Clear();

    public object Pop() => _items.Pop();

    public object Peek() => _items.Peek();

    public void Add(object item) => _items.Push(item);

    public int Count() => _items.Count;
}
