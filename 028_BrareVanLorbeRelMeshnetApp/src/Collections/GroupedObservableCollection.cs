using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using RalsaFen.Controls.Collections;

namespace BrareVan.LorbeRel.Meshnet.App.Collections;

internal interface IReadOnlyObservableGroup<out TKey, TItem> : IEnumerable<TItem>, INotifyCollectionChanged
{
    TKey Key { get; }

    int Count { get; }

    IEnhancedObservableCollection<TItem> Source { get; }
}

internal class SortDescription<T>
{
    public Func<T, object?> Selector { get; init; } = x => x;

    public ListSortDirection Direction { get; init; }

    /// <summary>Item properties whose change re-sorts.</summary>
    public IEnumerable<string> Properties { get; init; } = [];

    public IEnumerable<T> Apply(IEnumerable<T> items) =>
        Direction == ListSortDirection.Ascending ? items.OrderBy(Selector) : items.OrderByDescending(Selector);
}

internal class GroupOptions<TKey, TItem>
{
    public Func<TItem, TKey>? Selector { get; init; }

    public SortDescription<TKey>? Sort { get; init; }

    /// <summary>Item properties whose change may move the item to another group.</summary>
    public IEnumerable<string> Properties { get; init; } = [];

    public Func<TKey, IReadOnlyObservableGroup<TKey, TItem>>? Factory { get; init; }
}

internal class ItemOptions<TItem>
{
    public SortDescription<TItem>? Sort { get; init; }

    public IEnumerable<string> ObservedProperties { get; init; } = [];
}

internal class GroupedCollectionOptions<TKey, TItem>
{
    public GroupOptions<TKey, TItem> Group { get; init; } = new();

    public ItemOptions<TItem> Item { get; init; } = new();
}

internal class ObservableGroup<TKey, TItem> : EnhancedObservableCollection<TItem>, IReadOnlyObservableGroup<TKey, TItem>
{
    public ObservableGroup(TKey key)
    {
        Key = key;
    }

    public TKey Key { get; }

    public IEnhancedObservableCollection<TItem> Source => this;
}

/// <summary>
/// Groups the items of <see cref="Source"/> by the group selector, sorts groups and items, and
/// regroups whenever the source changes or an item's observed property changes. Groups are kept
/// by key, so a view keeps its group containers across refreshes.
/// </summary>
internal class GroupedObservableCollection<TKey, TItem> : ObservableRangeCollection<IReadOnlyObservableGroup<TKey, TItem>>
{
    private GroupedCollectionOptions<TKey, TItem> _options;

    public GroupedObservableCollection() : this(new GroupedCollectionOptions<TKey, TItem>())
    {
    }

    public GroupedObservableCollection(GroupedCollectionOptions<TKey, TItem> options, IEnhancedObservableCollection<TItem>? source = null)
    {
        _options = options;
        Source = source ?? new EnhancedObservableCollection<TItem>();
        Source.CollectionChanged += OnSourceChanged;
        Watch(Source);
        Refresh();
    }

    public GroupedCollectionOptions<TKey, TItem> Options
    {
        get => _options;
        set
        {
            _options = value;
            Refresh();
        }
    }

    public IEnhancedObservableCollection<TItem> Source { get; }

    public void Refresh()
    {
        var selector = Options.Group.Selector ?? (_ => default!);
        var existing = this.ToList();
        var groups = Source.GroupBy(selector).ToList();
        var keys = groups.Select(x => x.Key);
        if (Options.Group.Sort is { } groupSort)
        {
            keys = groupSort.Apply(keys);
        }

        var ordered = new List<IReadOnlyObservableGroup<TKey, TItem>>();
        foreach (var key in keys.ToList())
        {
            var group = existing.FirstOrDefault(x => EqualityComparer<TKey>.Default.Equals(x.Key, key))
                        ?? Options.Group.Factory?.Invoke(key)
                        ?? new ObservableGroup<TKey, TItem>(key);
            IEnumerable<TItem> items = groups.First(x => EqualityComparer<TKey>.Default.Equals(x.Key, key));
            if (Options.Item.Sort is { } itemSort)
            {
                items = itemSort.Apply(items);
            }

            group.Source.ReplaceRange(items.ToList());
            ordered.Add(group);
        }

        ReplaceRange(ordered);
    }

    private void OnSourceChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        foreach (var item in e.OldItems?.OfType<INotifyPropertyChanged>() ?? [])
        {
            item.PropertyChanged -= OnItemPropertyChanged;
        }

        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            Watch(Source);
        }
        else
        {
            Watch(e.NewItems?.OfType<TItem>() ?? []);
        }

        Refresh();
    }

    private void Watch(IEnumerable<TItem> items)
    {
        foreach (var item in items.OfType<INotifyPropertyChanged>())
        {
            item.PropertyChanged -= OnItemPropertyChanged;
            item.PropertyChanged += OnItemPropertyChanged;
        }
    }

    private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (Options.Group.Properties
            .Concat(Options.Item.ObservedProperties)
            .Concat(Options.Item.Sort?.Properties ?? [])
            .Contains(e.PropertyName))
        {
            Refresh();
        }
    }
}
