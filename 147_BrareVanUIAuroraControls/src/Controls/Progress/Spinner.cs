using System.Windows;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Shared;

namespace BrareVan.UI.Aurora.Controls.Controls.Progress;

/// <summary>
/// Spinner control to represent that some process is going
/// </summary>
public sealed class Spinner : Control
{
    /// <summary>
    /// Size dependency property
    /// </summary>
    public static readonly DependencyProperty SizeProperty;

    /// <summary>
    /// The property is registered here, before the style override, so SizeProperty is set before
    /// any instance exists.
    /// </summary>
    static Spinner()
    {
        SizeProperty = DependencyProperty.Register(
            nameof(Size),
            typeof(ComponentSize),
            typeof(Spinner),
            new PropertyMetadata(ComponentSize.Lg));

        // A null key means no themed default style is looked up, so the Spinner needs a style from
        // outside to get a template.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Spinner), new FrameworkPropertyMetadata((object?)null));
    }

    /// <summary>
    /// Gets or sets Size property
    /// </summary>
    public ComponentSize Size
    {
        get => (ComponentSize)GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }
}
