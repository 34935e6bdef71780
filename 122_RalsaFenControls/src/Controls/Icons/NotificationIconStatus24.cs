namespace RalsaFen.Controls.Controls.Icons
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Represents a notification icon with status indicators.
    /// </summary>
    public sealed class NotificationIconStatus24 : Control
    {
        /// <summary>
        /// Identifies the <see cref="StateBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StateBrushProperty = DependencyProperty.Register(
            nameof(StateBrush),
            typeof(Brush),
            typeof(NotificationIconStatus24),
            new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// Gets or sets the brush used to indicate the state of the control.
        /// </summary>
        public Brush StateBrush
        {
            get => (Brush)GetValue(StateBrushProperty);
            set => SetValue(StateBrushProperty, value);
        }

        /// <summary>
        /// Registers a theme default style keyed on this type, so the control renders from its
        /// generic theme template rather than the base Control style.
        /// </summary>
        static NotificationIconStatus24()
        {
            // Without this override the control would have no template and would render as
            // nothing; StateBrush alone draws nothing.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NotificationIconStatus24), new FrameworkPropertyMetadata(typeof(NotificationIconStatus24)));
        }
    }
}
