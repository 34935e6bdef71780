/*
 * Pairs one item with the descriptor that reads and writes its check state, enabled flag and
 * children. It also holds the set of items seen as its parents and the child list last recorded
 * for it. The synchronizer keeps one node per item.
 */
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Behaviors.TreeViewHelpers;

internal class TreeNode<T>(T item, TreeNodeDescriptor descriptor)
    where T : class
{
    public T Item { get; } = item;
    public TreeNodeDescriptor Descriptor { get; } = descriptor;
    public HashSet<T> Parents { get; } = new();
    public IEnumerable<T>? Children { get; set; }
    public bool? IsChecked
    {
        get
        {
            // An item whose state can't be read reports false, so it counts as unchecked; a
            // readable null passes through as indeterminate.
            if (!TryGetChecked(out var isChecked)) return false;
            return isChecked;
        }
    }

    public bool TrySetChecked(bool? isChecked)
    {
        // Writes to items that report themselves disabled are refused. Null is refused unless the
        // item has at least one child, so a leaf can only be true or false: TrySetChecked(null) on
        // a leaf with an empty list returns false without touching it.
        if (TryGetEnabled(out var isEnabled) && !isEnabled) return false;
        if (!isChecked.HasValue && !(TryGetChildren(out var children) && children.Any())) return false;
        return Descriptor.TrySetChecked(Item, isChecked);
    }

    public bool TryGetChecked(out bool? isChecked)
    {
        return Descriptor.TryGetChecked(Item, out isChecked);
    }

    public bool TryGetEnabled(out bool isEnabled)
    {
        return Descriptor.TryGetEnabled(Item, out isEnabled);
    }

    public bool TryGetChildren(out IEnumerable<T> children)
    {
        var found = Descriptor.TryGetChildren(Item, out var untyped);
        children = (IEnumerable<T>)untyped;
        return found;
    }
}
