/*
 * Finds the TreeNodeDescriptor for an exact runtime type. It checks descriptors from the
 * constructor and earlier hits first, then the wider collection, and falls back to
 * TreeNodeDescriptor.Empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Behaviors.TreeViewHelpers;

internal class TreeNodeDescriptorRegistry
{
    private readonly HierarchyPropertyDescriptors _collection;
    private readonly Dictionary<Type, TreeNodeDescriptor> _cache = new Dictionary<Type, TreeNodeDescriptor>();

    public TreeNodeDescriptorRegistry(HierarchyPropertyDescriptors collection, params TreeNodeDescriptor[] descriptors)
    {
        _collection = collection;
        foreach (var item in descriptors)
            _cache.Add(item.TargetType!, item);
    }

    public TreeNodeDescriptor Get(Type type)
    {
        if (_cache.TryGetValue(type, out var descriptor))
            return descriptor;

        descriptor = _collection.FirstOrDefault(x => x.TargetType == type);
        // Misses aren't cached, so an unregistered type rescans the collection on every call.
        if (descriptor is not null)
            _cache.Add(type, descriptor);

        return descriptor ?? TreeNodeDescriptor.Empty;
    }
}
