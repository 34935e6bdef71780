/*
 * Indexes every cached type whose simple name ends in ViewModel once, at construction. It then
 * maps a requested name through ViewModelTypeName normalization to one of those types, or throws
 * ArgumentException.
 */
using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Shell.Navigation.Resolver;

internal sealed class ViewModelTypeResolver : IViewModelTypeResolver
{
    private const string ViewModelSuffix = "ViewModel";
    private readonly IDictionary<string, Type> _types = new Dictionary<string, Type>();

    public ViewModelTypeResolver()
    {
        var viewModelTypes = global::LorbeRel.Core.AssemblyTypeCache.GetFilteredTypes(
            type => type.Name.EndsWith(ViewModelSuffix));

        foreach (var viewModelType in viewModelTypes)
        {
            // Keyed by simple name without namespace, so a later type with the same name replaces
            // an earlier one.
            _types[viewModelType.Name] = viewModelType;
        }
    }

    public Type GetType(string name)
    {
        var normalizedName = new ViewModelTypeName(name).ToString();
        var type = _types.TryGetValue(normalizedName, out var resolved)
            ? resolved
            : null;

        if (type == null)
        {
            throw new ArgumentException($"Cannot find a view model type for {name}");
        }

        return type;
    }
}
