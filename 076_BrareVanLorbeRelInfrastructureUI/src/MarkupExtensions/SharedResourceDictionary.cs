using System;
using System.Collections.Generic;
using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.MarkupExtensions;

/// <summary>
/// A special dictionary that will ensure if a given resource is always only loaded/created once when being requested multiple times.
/// Key on which the source is handled are the parsed source URi.
/// </summary>
public class SharedResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Overrides the behavior when a resource ResourceDictionary item is being set. Instead of loading a new
    /// ResourceDictionary, reference MergedDictionaries.
    /// </summary>
    public new System.Uri Source
    {
        get => _sourceUri;
        set
        {
            _sourceUri = value;

            if (value is null)
            {
                return;
            }

            if (!_sharedDictionaries.ContainsKey(value))
            {
                base.Source = value;
                _sharedDictionaries.Add(value, this);
            }
            else
            {
                MergedDictionaries.Add(_sharedDictionaries[value]);
            }
        }
    }

    /// <summary>
    /// A globally shared cached of all resource dictionaries.
    /// </summary>
    private static readonly Dictionary<Uri, ResourceDictionary> _sharedDictionaries = [];

    /// <summary>
    /// The source URI.
    /// </summary>
    private System.Uri _sourceUri;
}
