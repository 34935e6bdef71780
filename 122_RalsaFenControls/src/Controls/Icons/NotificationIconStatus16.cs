/*
 * Declares a templated control with a single StateBrush property, which defaults to a transparent
 * brush. Its default style key points at its own type, so its look comes from a style keyed by
 * that type. Icon finds it in its template by name and switches its Visibility.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JetBrains.Annotations;

namespace RalsaFen.Controls.Controls.Icons
{
    [UsedImplicitly]
    public sealed class NotificationIconStatus16 : Control
    {
        public static readonly DependencyProperty StateBrushProperty;

        public Brush StateBrush
        {
            get => (Brush)GetValue(StateBrushProperty);
            set => SetValue(StateBrushProperty, value);
        }

        static NotificationIconStatus16()
        {
            StateBrushProperty = DependencyProperty.Register(
                "StateBrush",
                typeof(Brush),
                typeof(NotificationIconStatus16),
                new PropertyMetadata(Brushes.Transparent));

            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(NotificationIconStatus16),
                new FrameworkPropertyMetadata(typeof(NotificationIconStatus16)));
        }
    }
}
