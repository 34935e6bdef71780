/*
 * Hands out items from a fixed array in turn under a lock, tracking the current position; with
 * wrap-over it cycles forever, without it stops once every item has been passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace BrareVan.LorbeRel.Connection.Core;

internal class ConcurrentRoundRobinList<T>
{
    private readonly bool _wrapOver;
    private readonly T[] _elements;
    private readonly object _syncLock;

    private volatile int _activeIndex;

    public ConcurrentRoundRobinList(IEnumerable<T> items, bool wrapOver = true)
    {
        _wrapOver = wrapOver;
        _elements = items.ToArray();
        _syncLock = new object();
        // -1 means nothing has been visited, so HasActiveItem is false until the first rotation.
        _activeIndex = -1;
    }

    public int Count => _wrapOver ? _elements.Length : _elements.Length - _activeIndex - 1;

    public T? ActiveItem => HasActiveItem ? _elements[_activeIndex] : default;

    public bool HasActiveItem => _activeIndex >= 0 && (_wrapOver || _activeIndex < _elements.Length);

    public T[] ToArray() => _elements;

    /// <summary>
    /// Returns the item active before the step and passes the newly active one to action. With
    /// three items and wrap-over, index 2 yields item 2, steps to 3, resets to 0, and action gets
    /// item 0; the first call yields default.
    /// </summary>
    public bool TryRotateAndVisit(out T? item, Action<T>? action = null)
    {
        lock (_syncLock)
        {
            if (_activeIndex >= _elements.Length && !_wrapOver)
            {
                item = default;
                return false;
            }

            item = ActiveItem;
            Interlocked.Increment(ref _activeIndex);

            if (_wrapOver)
            {
                Interlocked.CompareExchange(ref _activeIndex, 0, _elements.Length);
            }

            action?.Invoke(ActiveItem);
        }

        return true;
    }
}
