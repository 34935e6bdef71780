/*
 * Walks a tree from its root, creating a node per item and hooking PropertyChanged on items and
 * CollectionChanged on observable child lists. It keeps those hooks current as children are added,
 * removed or replaced. A check-state change runs the base Sync for that item. A structural change
 * runs SyncParents for the affected parent. Both run inside Process, which sets a flag that mutes
 * check-state events caused by the sync and then publishes every item whose state is true. Start
 * subscribes and publishes the first list; Stop unhooks from the root down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Behaviors.TreeViewHelpers;

internal class TreeNodeAutoSynchronizer<T>(T root, TreeNodeRegistry<T> registry) : TreeNodeSynchronizer<T>(registry)
    where T : class
{
    /// <summary>
    /// True while Process runs an action; it lets OnIsCheckedPropertyChanged ignore events caused
    /// by the sync itself.
    /// </summary>
    private bool _isProcessingIsChecked;
    private readonly T _root = root;
    /// <summary>
    /// Maps each observed child collection to the parent it was found under and the items last seen
    /// in it. After a Remove or Reset the collection no longer holds those items.
    /// </summary>
    private readonly Dictionary<INotifyCollectionChanged, TrackingCollectionInfo> _tracking = new();
    public Action<T[]>? CheckedItemsChanged { get; set; }

    public void Start()
    {
        // The root has no parent, so default is passed and its Parents set stays empty.
        Subscribe(_root, default!);
        NotifyCheckedItemsChanged();
    }

    public void Stop()
    {
        Unsubscribe(_root);
    }

    private void Subscribe(T item, T parent)
    {
        // Reusing an existing node means an item reached through two parents gets one node that
        // lists both parents.
        var node = Registry.Exists(item)
            ? Registry.Get(item)
            : Registry.Create(item);

        if (parent is not null)
        {
            node.Parents.Add(parent);
        }

        if (item is INotifyPropertyChanged propertyChanged)
        {
            // Removing before adding keeps at most one handler attached when an item is visited
            // again, for example through a second parent or a Reset.
            propertyChanged.PropertyChanged -= OnPropertyChanged;
            propertyChanged.PropertyChanged += OnPropertyChanged;
        }

        if (node.TryGetChildren(out var children))
        {
            node.Children = children;
            Subscribe(children, item);
        }
    }

    private void Subscribe(IEnumerable<T> items, T parent)
    {
        HashSet<T>? children = default;
        if (items is INotifyCollectionChanged collection)
        {
            collection.CollectionChanged -= OnCollectionChanged;
            collection.CollectionChanged += OnCollectionChanged;

            if (!_tracking.ContainsKey(collection))
            {
                // Only the first parent to reach a collection is recorded; later visits keep that
                // entry.
                _tracking.Add(collection, new TrackingCollectionInfo(parent, []));
            }
            children = _tracking[collection].Items;
        }

        // A non-observable list is not tracked: its items are subscribed, but children stays null.
        foreach (var item in items)
        {
            Subscribe(item, parent);
            children?.Add(item);
        }
    }

    private void Unsubscribe(T item)
    {
        if (!Registry.Exists(item)) return;

        var node = Registry.Get(item);
        // An item that still sits under another parent stays tracked.
        if (node.Parents.Any()) return;
        if (item is INotifyPropertyChanged propertyChanged)
        {
            propertyChanged.PropertyChanged -= OnPropertyChanged;
        }

        var children = node.Children;
        if (children is not null)
        {
            // Children are detached from this item before being unsubscribed, so those still held
            // by another parent survive the Parents check.
            Detach(children, item);
            Unsubscribe(children);
        }

        Registry.Remove(item);
    }

    private void Unsubscribe(IEnumerable<T> items)
    {
        if (items is INotifyCollectionChanged collection)
        {
            collection.CollectionChanged -= OnCollectionChanged;
            if (_tracking.TryGetValue(collection, out var info))
            {
                // The recorded items replace the live contents. After ObservableCollection.Clear
                // raises Reset the collection is already empty, but the set still holds the old
                // items to unhook.
                items = info.Items;
            }

            _tracking.Remove(collection);
        }

        foreach (var item in items)
        {
            Unsubscribe(item);
        }
    }

    private void Detach(IEnumerable<T> items, T parent)
    {
        foreach (var item in items)
        {
            if (Registry.Exists(item)) Registry.Get(item).Parents.Remove(parent);
        }
    }

    private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        var collection = (INotifyCollectionChanged)sender!;
        // The parent is read first because a Reset removes the tracking entry before re-adding it.
        var parent = _tracking[collection]
            .Parent;
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                Subscribe(e.NewItems?.OfType<T>() ?? [], parent);
                // Subscribe was given a plain sequence, which is not tracked, so new items are
                // added to the set here.
                _tracking[collection].Items.UnionWith(e.NewItems?.OfType<T>() ?? []);
                break;
            case NotifyCollectionChangedAction.Remove:
                _tracking[collection].Items.ExceptWith(e.OldItems?.OfType<T>() ?? []);
                Detach(e.OldItems?.OfType<T>() ?? [], parent);
                Unsubscribe(e.OldItems?.OfType<T>() ?? []);
                break;
            case NotifyCollectionChangedAction.Reset:
                Detach(_tracking[collection].Items, parent);
                Unsubscribe((IEnumerable<T>)sender!);
                Subscribe((IEnumerable<T>)sender!, parent);
                break;
            case NotifyCollectionChangedAction.Move:
                // Move changes no membership, so nothing is rehooked, but the parent is still
                // resynced below.
                break;
            case NotifyCollectionChangedAction.Replace:
                // A Replace notification throws NotSupportedException out of the handler; an
                // unknown action throws ArgumentOutOfRangeException.
                throw new NotSupportedException();
            default:
                throw new ArgumentOutOfRangeException();
        }

        Process(() =>
        {
            SyncParents([parent]);
        });
    }

    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        var node = Registry.Get((T)sender!);
        var descriptor = node.Descriptor;
        if (descriptor.IsCheckedPropertyName == e.PropertyName)
        {
            OnIsCheckedPropertyChanged((T)sender!);
        }
        else if (descriptor.ChildPropertyName == e.PropertyName)
        {
            OnChildrenPropertyChanged((T)sender!, node);
        }
    }

    private void OnIsCheckedPropertyChanged(T sender)
    {
        // Check-state events raised by writes during a running sync are dropped, so one sync
        // doesn't trigger another.
        if (_isProcessingIsChecked) return;
        Process(() =>
        {
            Sync(sender);
        });
    }

    private void OnChildrenPropertyChanged(T sender, TreeNode<T> treeNode)
    {
        var oldChildren = treeNode.Children;
        // The parent recorded for the old list is captured before Unsubscribe removes its tracking
        // entry.
        var oldParent = (oldChildren as INotifyCollectionChanged) is { } collection ? _tracking[collection].Parent : default;
        if (oldChildren is not null)
        {
            Detach(oldChildren, sender);
            Unsubscribe(oldChildren);
        }

        if (treeNode.TryGetChildren(out var children))
        {
            Registry.Get(sender).Children = children;
            Subscribe(children, sender);
        }
        else
        {
            Registry.Get(sender).Children = null;
        }

        // Non-observable child lists were never tracked, so the node itself is the parent to sync.
        Process(() =>
        {
            SyncParents([oldParent ?? sender]);
        });
    }

    private void Process(Action action)
    {
        // The finally block clears the flag even if the action throws, but items are published
        // only when it succeeds.
        try
        {
            _isProcessingIsChecked = true;

            action();

            NotifyCheckedItemsChanged();
        }
        finally
        {
            _isProcessingIsChecked = false;
        }
    }

    private void NotifyCheckedItemsChanged()
    {
        // Every registered node is scanned on each call. Null and false states are left out, and
        // the root is included when its own state is true.
        var items = Registry.GetAll()
            .Where(x => x.IsChecked is true)
            .Select(x => x.Item)
            .ToArray();
        CheckedItemsChanged?.Invoke(items);
    }

    /// <summary>
    /// Parent is the item that owns the collection; Items is the set of items last seen in that
    /// collection.
    /// </summary>
    private record TrackingCollectionInfo(T Parent, HashSet<T> Items);
}
