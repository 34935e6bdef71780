/*
 * Keeps tri-state checkboxes in a tree consistent after one item changes. Sync pushes the item's
 * value down through its descendants, then recomputes each ancestor from its children. Every item
 * reached must already be in the registry, since Get throws for unknown ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Behaviors.TreeViewHelpers;

internal class TreeNodeSynchronizer<T>
    where T : class
{
    protected readonly TreeNodeRegistry<T> Registry;

    public TreeNodeSynchronizer(TreeNodeRegistry<T> registry)
    {
        Registry = registry;
    }

    public void Sync(T sender)
    {
        var node = Registry.Get(sender);

        var parents = node.Parents;

        // An item without a readable checked property leaves the tree untouched.
        if (!node.TryGetChecked(out var isChecked))
            return;

        var children = node.TryGetChildren(out var values) ? values : Array.Empty<T>();

        var childrenArray = children.ToArray();

        if (childrenArray.Length != 0)
        {
            // The node takes the children's combined result, not its own value, so a child that
            // refused the change makes the node indeterminate.
            var syncValue = SyncChildren(childrenArray, isChecked);
            node.TrySetChecked(syncValue);
        }

        if (parents.Count != 0)
            SyncParents(parents);
    }

    /// <summary>
    /// A child with a children property takes its subtree's result, and reading IsChecked after the
    /// set records what actually stuck. Pushing true where one child stays false gives {true,
    /// false} and so null; an empty child set gives back isChecked.
    /// </summary>
    public bool? SyncChildren(IEnumerable<T> itemsChild, bool? isChecked)
    {
        var checks = new HashSet<bool?>();
        foreach (var item in itemsChild)
        {
            var node = Registry.Get(item);

            var value = isChecked;
            if (node.TryGetChildren(out var values))
                value = SyncChildren(values, isChecked);

            node.TrySetChecked(value);

            checks.Add(node.IsChecked);
        }

        return checks.Count switch
        {
            > 1 => null,
            1 => checks.Single(),
            _ => isChecked
        };
    }

    public void SyncParents(IEnumerable<T> itemsParent)
    {
        foreach (var item in itemsParent)
        {
            // Counters start afresh for each parent, so only its own children count.
            int checkedItems = 0;
            bool nullFound = false;
            var node = Registry.Get(item);

            if (node.TryGetChildren(out var values))
            {
                var array = values.ToArray();

                foreach (var itemChild in array)
                {
                    // A child counts when it is true or null; an unreadable child counts as
                    // unchecked.
                    if (Registry.Get(itemChild).TryGetChecked(out var isChecked) && (!isChecked.HasValue || isChecked.Value))
                    {
                        checkedItems++;
                        if (!isChecked.HasValue)
                            nullFound = true;
                    }
                }

                // With 3 children: 2 counted gives null, 0 gives false, 3 with one null gives
                // null, and 3 all true gives true.
                if (checkedItems != array.Length && checkedItems != 0)
                    node.TrySetChecked(null);
                else if (checkedItems == 0)
                    node.TrySetChecked(false);
                else if (checkedItems == array.Length && nullFound)
                    node.TrySetChecked(null);
                else if (checkedItems == array.Length && !nullFound)
                    node.TrySetChecked(true);

                // Recursion carries the new state up to the root; a parent without a readable
                // children property ends the walk on that branch.
                var parents = Registry.Get(item).Parents;
                if (parents.Count != 0)
                    SyncParents(parents);
            }
        }
    }
}
