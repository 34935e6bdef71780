/*
 * Returns the theme's map image from a XAML resource dictionary in this assembly. The image is
 * loaded once per theme and kept in a static cache.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using RalsaFen.Controls.Theming;

namespace BrareVan.LorbeRel.Map.Services;

/// <summary>
/// Loads the map image for a given theme from this assembly's resources
/// and caches it per theme.
/// </summary>
internal static class MapImageProvider
{
    private static readonly Dictionary<Theme, ImageSource> _cache = new();

    public static ImageSource Get(Theme theme)
    {
        // Null results are cached too. An unsupported theme or a missing resource is looked up
        // only once and keeps returning null afterwards.
        if (_cache.TryGetValue(theme, out var cached))
        {
            return cached;
        }

        var image = Load(theme);
        _cache[theme] = image;
        return image;
    }

    private static ImageSource Load(Theme theme)
    {
        var key = ResourceKeyFor(theme);
        if (key == null)
        {
            return null;
        }

        var dictionary = new ResourceDictionary
        {
            Source = new Uri("pack://application:,,,/BrareVan.LorbeRel.Map;component/Assets/" + key + ".xaml", UriKind.Absolute),
        };

        // The dictionary entry must use the same key as its file name. Any other type under that
        // key yields null.
        if (dictionary[key] is not ImageSource source)
        {
            return null;
        }

        // Freezing makes the cached image immutable, so WPF lets it be shared across threads and
        // across every view that uses it.
        if (source is Freezable freezable && freezable.CanFreeze && !freezable.IsFrozen)
        {
            freezable.Freeze();
        }

        return source;
    }

    private static string ResourceKeyFor(Theme theme)
    {
        return theme switch
        {
            Theme.Light => "Map_light",
            Theme.Dark => "Map_dark",
            _ => null,
        };
    }
}
