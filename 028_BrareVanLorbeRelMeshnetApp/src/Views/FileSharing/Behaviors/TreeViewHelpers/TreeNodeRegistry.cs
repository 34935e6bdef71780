/*
 * Maps each tree item to a single TreeNode wrapper, created on demand with the descriptor for the
 * item's runtime type. Lookup uses the item's own equality.
 */
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Behaviors.TreeViewHelpers;

internal class TreeNodeRegistry<T>
    where T : class
{
    private readonly TreeNodeDescriptorRegistry _descriptors;
    private readonly Dictionary<object, TreeNode<T>> _mappings;

    public TreeNodeRegistry(TreeNodeDescriptorRegistry descriptors)
    {
        _descriptors = descriptors;
        _mappings = new Dictionary<object, TreeNode<T>>();
    }

    /// <summary>
    /// Throws KeyNotFoundException for an item that was never passed to Create.
    /// </summary>
    internal TreeNode<T> Get(T item) => _mappings[item];

    internal TreeNode<T>[] GetAll() => _mappings.Values.ToArray();

    internal bool Exists(T item)
        => _mappings.ContainsKey(item);

    /// <summary>
    /// Calling this twice for the same item returns the existing node, so its descriptor is
    /// resolved only once.
    /// </summary>
    internal TreeNode<T> Create(T item)
    {
        if (_mappings.TryGetValue(item, out var node))
            return node;

        node = new TreeNode<T>(item, GetDescriptor(item));

        _mappings.Add(item, node);
        return _mappings[item];
    }

    internal void Remove(object item)
        => _mappings.Remove(item);

    private TreeNodeDescriptor GetDescriptor(object item)
    {
        var type = item.GetType();
        return _descriptors.Get(type);
    }
}
