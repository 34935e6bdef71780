/*
 * Describes, for one item type, which public properties hold a tree node's checked state, enabled
 * flag and children, and reads or writes them through reflection. Any missing type, missing
 * property or failing access falls back to a default value and a false result instead of throwing.
 * Empty has no target type, so every call through it reports false.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Behaviors.TreeViewHelpers;

internal class TreeNodeDescriptor
{
    private readonly Lazy<PropertyHelper<bool?>> _checkedHelper;
    private readonly Lazy<PropertyHelper<bool>> _enabledHelper;
    private readonly Lazy<PropertyHelper<IEnumerable<object>>> _childrenHelper;

    /// <summary>
    /// Shared fallback for types that have no registered descriptor.
    /// </summary>
    public static TreeNodeDescriptor Empty { get; } = new TreeNodeDescriptor();

    public Type? TargetType { get; init; }
    public string ChildPropertyName { get; init; } = "Children";
    public string IsCheckedPropertyName { get; init; } = "IsChecked";
    public string IsEnabledPropertyName { get; init; } = "IsEnabled";

    /// <summary>
    /// Lazy matters here: init properties are assigned after the constructor runs, so building the
    /// helpers now would see a null TargetType and the default names.
    /// </summary>
    public TreeNodeDescriptor()
    {
        _checkedHelper = new Lazy<PropertyHelper<bool?>>(() => CreatePropertyHelper<bool?>(IsCheckedPropertyName));
        _enabledHelper = new Lazy<PropertyHelper<bool>>(() => CreatePropertyHelper<bool>(IsEnabledPropertyName));
        _childrenHelper = new Lazy<PropertyHelper<IEnumerable<object>>>(() => CreatePropertyHelper<IEnumerable<object>>(ChildPropertyName));
    }

    internal bool TrySetChecked(object item, bool? isChecked)
        => TrySetValue(item, _checkedHelper.Value, isChecked);

    internal bool TryGetChecked(object item, out bool? value)
        => TryGetValue(item, _checkedHelper.Value, default(bool?), out value);

    /// <summary>
    /// Enabled defaults to true, so an item without that property counts as enabled even though the
    /// method returns false.
    /// </summary>
    internal bool TryGetEnabled(object item, out bool value)
        => TryGetValue(item, _enabledHelper.Value, true, out value);

    internal bool TryGetChildren(object item, out IEnumerable<object> children)
        => TryGetValue(item, _childrenHelper.Value, Array.Empty<object>(), out children);

    private static bool TryGetValue<TValue>(object item, PropertyHelper<TValue> helper, TValue defaultValue, out TValue value)
    {
        try
        {
            // Default means no such property. A found property whose getter returns null still
            // returns true but yields defaultValue, and a failed cast or a throwing getter yields
            // false.
            var valueIsSet = helper != PropertyHelper<TValue>.Default;
            value = valueIsSet ? helper.Getter(item) ?? defaultValue : defaultValue;
            return valueIsSet;
        }
        catch
        {
            value = defaultValue;
            return false;
        }
    }

    private static bool TrySetValue<TValue>(object item, PropertyHelper<TValue> helper, TValue value)
    {
        try
        {
            var valueIsSet = helper != PropertyHelper<TValue>.Default;
            if (valueIsSet)
                helper.Setter(item, value);
            return valueIsSet;
        }
        catch
        {
            return false;
        }
    }

    private PropertyHelper<T> CreatePropertyHelper<T>(string propertyName)
    {
        // Either gap maps to Default, which TryGetValue and TrySetValue treat as not set.
        if (TargetType is null || string.IsNullOrEmpty(propertyName))
            return PropertyHelper<T>.Default;

        var property = TargetType.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
        if (property is null)
            return PropertyHelper<T>.Default;

        // The cast in Getter throws when the property's type doesn't match T; TryGetValue catches
        // that and reports false.
        return new PropertyHelper<T>
        {
            Getter = obj => (T)property.GetValue(obj)!,
            Setter = (obj, value) => property.SetValue(obj, value)
        };
    }

    private record PropertyHelper<TType>
    {
        public static PropertyHelper<TType> Default { get; } = new();

        public Func<object, TType> Getter { get; init; } = _ => default!;
        public Action<object, TType> Setter { get; init; } = (_, _) => { };
    }
}
