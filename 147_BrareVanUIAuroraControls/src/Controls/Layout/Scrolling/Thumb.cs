/*
 * Thumb subtype with its own default style key and a CornerRadius dependency property that
 * defaults to all-zero radii.
 */
using System.Windows;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Scrolling;

public sealed class Thumb : System.Windows.Controls.Primitives.Thumb
{
    static Thumb()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(Thumb), new FrameworkPropertyMetadata(typeof(Thumb)));
    }

    public static readonly DependencyProperty CornerRadiusProperty =
        DependencyProperty.Register(
            nameof(CornerRadius),
            typeof(CornerRadius),
            typeof(Thumb),
            new PropertyMetadata(new CornerRadius()));

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }
}
