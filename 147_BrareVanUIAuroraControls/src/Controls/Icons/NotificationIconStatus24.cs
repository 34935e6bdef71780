/*
 * A lookless control that carries a single brush property for its default style to draw with. The
 * brush defaults to transparent. The static constructor maps the default style key to this type,
 * so the theme's style for it applies.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrareVan.UI.Aurora.Controls.Controls.Icons;

public sealed class NotificationIconStatus24 : Control
{
    public static readonly DependencyProperty StateBrushProperty =
        DependencyProperty.Register(nameof(StateBrush),
                                    typeof(Brush),
                                    typeof(NotificationIconStatus24),
                                    new PropertyMetadata(Brushes.Transparent));

    static NotificationIconStatus24()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(NotificationIconStatus24),
                                                 new FrameworkPropertyMetadata(typeof(NotificationIconStatus24)));
    }

    public Brush StateBrush
    {
        get => (Brush)GetValue(StateBrushProperty);
        set => SetValue(StateBrushProperty, value);
    }
}
