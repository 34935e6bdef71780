/*
 * Keeps items in ascending comparer order by inserting each added item before the first existing
 * item that compares greater. Storage and change events come from a wrapped ObservableCollection,
 * so handlers receive that inner collection's notifications. AsReadOnly exposes the same storage
 * as a read-only view.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Collections;

public class SortedObservableCollection<T> : IEnumerable<T>,
    IEnumerable,
    INotifyCollectionChanged,
    INotifyPropertyChanged
{
    private readonly ObservableCollection<T> _inner;
    private readonly IComparer<T> _comparer;

    public SortedObservableCollection(IComparer<T> comparer)
    {
        _inner = new ObservableCollection<T>();
        _comparer = comparer;
    }

    public IEnumerator<T> GetEnumerator() => _inner.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public event NotifyCollectionChangedEventHandler CollectionChanged
    {
        add => _inner.CollectionChanged += value;
        remove => _inner.CollectionChanged -= value;
    }

    public event PropertyChangedEventHandler PropertyChanged
    {
        add => ((INotifyPropertyChanged)_inner).PropertyChanged += value;
        remove => ((INotifyPropertyChanged)_inner).PropertyChanged -= value;
    }

    public void Add(T item)
    {
        var index = 0;

        // Linear scan. Items that compare equal go after existing ones, so ties keep insertion
        // order: adding 3 to [1,3,5] stops at index 2 and gives [1,3,3,5].
        for (; index < _inner.Count; index++)
        {
            if (_comparer.Compare(_inner[index], item) > 0)
            {
                break;
            }
        }

        _inner.Insert(index, item);
    }

    public void Remove(T item)
    {
        // Matches by the item's equality, not by the comparer. An absent item is ignored.
        _inner.Remove(item);
    }
    
    public ReadOnlyObservableCollection<T> AsReadOnly() => new(_inner);
}
