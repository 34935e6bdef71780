/*
 * Holds a light and a dark variant of one resource and exposes the one that fits the theme as
 * Value, raising PropertyChanged so bindings follow. The constructor picks the variant from
 * ThemeChangedListener.CurrentTheme, and OnThemeChanged switches it when a new theme arrives.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using RalsaFen.Controls.Theming;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.MarkupExtensions;

public class ThemedResourceData : INotifyPropertyChanged
{
    private readonly object _lightResource;

    private readonly object _darkResource;

    private object _value;

    public event PropertyChangedEventHandler PropertyChanged;

    public ThemedResourceData(object lightResource, object darkResource)
    {
        _lightResource = lightResource;
        _darkResource = darkResource;
        RefreshValue();
    }

    public object Value
    {
        get => _value;
        private set
        {
            if (Equals(_value, value))
            {
                return;
            }

            _value = value;
            RaisePropertyChanged(new PropertyChangedEventArgs(nameof(Value)));
        }
    }

    protected void RaisePropertyChanged(PropertyChangedEventArgs eventArgs)
    {
        var onPropertyChanged = PropertyChanged;
        if (onPropertyChanged is null)
        {
            return;
        }

        onPropertyChanged(this, eventArgs);
    }

    /// <summary>
    /// Raises Value again after the setter, so listeners are notified even when the chosen variant
    /// did not change; it runs synchronously and returns a completed task.
    /// </summary>
    internal Task OnThemeChanged(Theme theme)
    {
        Value = GetValue(theme);
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
        return Task.CompletedTask;
    }

    /// <summary>
    /// A theme other than Light or Dark keeps the current Value instead of throwing, unlike
    /// GetValue.
    /// </summary>
    internal void RefreshValue()
    {
        Value = ThemeChangedListener.CurrentTheme switch
        {
            Theme.Light => _lightResource,
            Theme.Dark => _darkResource,
            _ => Value
        };
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
    }

    /// <summary>
    /// Any theme outside Light and Dark throws ArgumentOutOfRangeException.
    /// </summary>
    private object GetValue(Theme theme)
    {
        return theme switch
        {
            Theme.Light => _lightResource,
            Theme.Dark => _darkResource,
            _ => throw new ArgumentOutOfRangeException(nameof(theme), theme, null)
        };
    }
}
