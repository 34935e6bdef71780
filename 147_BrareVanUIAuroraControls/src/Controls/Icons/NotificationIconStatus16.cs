/*
 * A lookless control whose only added property is a brush that its default style can use. The
 * brush defaults to transparent. The static constructor points the default style key at this type,
 * so that style is picked up for every instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrareVan.UI.Aurora.Controls.Controls.Icons;

public sealed class NotificationIconStatus16 : Control
{
    public static readonly DependencyProperty StateBrushProperty =
        DependencyProperty.Register(nameof(StateBrush),
                                    typeof(Brush),
                                    typeof(NotificationIconStatus16),
                                    new PropertyMetadata(Brushes.Transparent));

    static NotificationIconStatus16()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(NotificationIconStatus16),
                                                 new FrameworkPropertyMetadata(typeof(NotificationIconStatus16)));
    }

    public Brush StateBrush
    {
        get => (Brush)GetValue(StateBrushProperty);
        set => SetValue(StateBrushProperty, value);
    }
}
