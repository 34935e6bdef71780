/*
 * Holds a light and a dark resource and exposes the one for the current theme as Value. It raises
 * PropertyChanged so bindings re-read it.
 */
using BrareVan.UI.Aurora.Controls.Theming;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace BrareVan.UI.Aurora.Controls;

/// <summary>
/// Provides data for ThemedResourceExtension.
/// </summary>
public class ThemedResourceData : INotifyPropertyChanged
{
    private readonly object _lightResource;
    private readonly object _darkResource;

    public event PropertyChangedEventHandler? PropertyChanged;

    public ThemedResourceData(object lightResource, object darkResource)
    {
        _lightResource = lightResource;
        _darkResource = darkResource;

        RefreshValue();
    }

    public object Value { get; private set; }

    internal Task OnThemeChanged()
    {
        // Unlike RefreshValue, an unknown theme throws here, through GetValue.
        Value = GetValue(ThemesController.CurrentTheme);
        PropertyChanged?.Invoke(this, new(nameof(Value)));
        // The work is synchronous, and a completed task is returned.
        return Task.CompletedTask;
    }

    internal void RefreshValue()
    {
        // Any theme other than Light or Dark keeps the previous Value, which is null if this
        // happens during the constructor.
        Value = ThemesController.CurrentTheme switch
        {
            Theme.Light => _lightResource,
            Theme.Dark => _darkResource,
            _ => Value
        };
        PropertyChanged?.Invoke(this, new(nameof(Value)));
    }

    private object GetValue(Theme theme) => theme switch
    {
        Theme.Light => _lightResource,
        Theme.Dark => _darkResource,
        _ => throw new ArgumentOutOfRangeException(nameof(theme), theme, null)
    };

}
