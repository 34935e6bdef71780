using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Audit.Common;

/// <summary>
/// Dictionary whose missing keys read as the value the factory gives.
/// </summary>
internal class DefaultDictionary<TKey, TValue> : Dictionary<TKey, TValue> where TKey : notnull
{
    private readonly Func<TValue> _defaultValue;

    public DefaultDictionary(Func<TValue> defaultValue) => _defaultValue = defaultValue;

    public new TValue this[TKey key]
    {
        get => TryGetValue(key, out var value) ? value : _defaultValue();
        set => base[key] = value;
    }
}
