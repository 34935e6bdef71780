using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using RalsaFen.Controls.Collections;

namespace BrareVan.LorbeRel.Meshnet.App.Collections;

/// <summary>
/// A list that views bind to and that changes by ranges (one Reset per AddRange, RemoveRange or
/// ReplaceRange).
/// </summary>
internal interface IEnhancedObservableCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
{
    void AddRange(IEnumerable<T> collection);

    void RemoveRange(IEnumerable<T> collection);

    void ReplaceRange(IEnumerable<T> collection);
}

internal class EnhancedObservableCollection<T> : ObservableRangeCollection<T>, IEnhancedObservableCollection<T>
{
    public EnhancedObservableCollection()
    {
    }

    public EnhancedObservableCollection(IEnumerable<T> collection) : base(collection)
    {
    }
}

/// <summary>
/// Changed from service callbacks on any thread: each change is made under one lock.
/// </summary>
internal class SynchronizedObservableCollection<T> : EnhancedObservableCollection<T>
{
    private readonly object _lock = new();

    protected override void InsertItem(int index, T item)
    {
        lock (_lock) base.InsertItem(index, item);
    }

    protected override void RemoveItem(int index)
    {
        lock (_lock) base.RemoveItem(index);
    }

    protected override void SetItem(int index, T item)
    {
        lock (_lock) base.SetItem(index, item);
    }

    protected override void ClearItems()
    {
        lock (_lock) base.ClearItems();
    }
}
