/*
 * Templated control with no logic of its own that exposes the Text and TextStyle dependency
 * properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Notifications.Shared.Meshnet.Controls;

/// <summary>
/// Renders a peer's display name.
/// </summary>
internal class DeviceName : Control
{
    /// <summary>
    /// Defaults to null, so a DeviceName with no binding shows nothing.
    /// </summary>
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(
            nameof(Text),
            typeof(string),
            typeof(DeviceName),
            new PropertyMetadata(null));
    /// <summary>
    /// Holds a Style value that the control's template can apply. It is null unless a style is set.
    /// </summary>
    public static readonly DependencyProperty TextStyleProperty = DependencyProperty.Register(
        nameof(TextStyle),
        typeof(Style),
        typeof(DeviceName),
        new PropertyMetadata(default(Style)));

    public Style TextStyle
    {
        get => (Style)GetValue(TextStyleProperty);
        set => SetValue(TextStyleProperty, value);
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    static DeviceName()
    {
        // Without this override the control would keep Control's default style key and never pick
        // up a theme style keyed on DeviceName.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(DeviceName), new FrameworkPropertyMetadata(typeof(DeviceName)));
    }
}
