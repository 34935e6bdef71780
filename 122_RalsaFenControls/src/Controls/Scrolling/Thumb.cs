/*
 * Scroll bar thumb that adds a CornerRadius property for its style and points its default style
 * key at this type.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;

namespace RalsaFen.Controls.Controls.Scrolling
{
    public sealed class Thumb : System.Windows.Controls.Primitives.Thumb
    {
        /// <summary>
        /// Defaults to zero on all corners; nothing in this class reads it, so only the style gives
        /// it an effect.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            nameof(CornerRadius),
            typeof(CornerRadius),
            typeof(Thumb),
            new PropertyMetadata(default(CornerRadius)));

        static Thumb()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Thumb), new FrameworkPropertyMetadata(typeof(Thumb)));
        }

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }
}
