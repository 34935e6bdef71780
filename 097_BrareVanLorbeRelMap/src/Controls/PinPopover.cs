/*
 * A templated control whose only state of its own is the size of its pointing triangle, 22 wide by
 * 11 high by default. Its appearance comes from the default style keyed to PinPopover, as set in
 * the static constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Map.Controls
{
    /// <summary>
    /// Popover control with a pointing triangle of configurable size.
    /// </summary>
    public class PinPopover : Control
    {
        /// <summary>
        /// Declares no change callback, so a new size reaches the visuals only through template
        /// bindings.
        /// </summary>
        public static readonly DependencyProperty TriangleWidthProperty = DependencyProperty.Register(
            nameof(TriangleWidth),
            typeof(double),
            typeof(PinPopover),
            new PropertyMetadata(22.0));

        public static readonly DependencyProperty TriangleHeightProperty = DependencyProperty.Register(
            nameof(TriangleHeight),
            typeof(double),
            typeof(PinPopover),
            new PropertyMetadata(11.0));

        public double TriangleWidth
        {
            get => (double)this.GetValue(TriangleWidthProperty);
            set => this.SetValue(TriangleWidthProperty, value);
        }

        public double TriangleHeight
        {
            get => (double)this.GetValue(TriangleHeightProperty);
            set => this.SetValue(TriangleHeightProperty, value);
        }

        static PinPopover()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PinPopover), new FrameworkPropertyMetadata(typeof(PinPopover)));
        }
    }
}
