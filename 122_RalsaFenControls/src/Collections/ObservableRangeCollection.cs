using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace RalsaFen.Controls.Collections;

/// <summary>
/// ObservableCollection whose range changes raise a single Reset instead of one event per item.
/// </summary>
public class ObservableRangeCollection<T> : ObservableCollection<T>
{
    public ObservableRangeCollection()
    {
    }

    public ObservableRangeCollection(IEnumerable<T> collection) : base(collection)
    {
    }

    public void AddRange(IEnumerable<T> collection) => ChangeRange(() => collection.ToList().ForEach(Items.Add));

    public void RemoveRange(IEnumerable<T> collection) => ChangeRange(() => collection.ToList().ForEach(item => Items.Remove(item)));

    public void ReplaceRange(IEnumerable<T> collection)
    {
        var items = collection.ToList();
        ChangeRange(() =>
        {
            Items.Clear();
            items.ForEach(Items.Add);
        });
    }

    private void ChangeRange(System.Action change)
    {
        CheckReentrancy();
        change();
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }
}
