/*
 * Subclasses the WPF scroll bar so that its default style is looked up by this type.
 */
using System.Windows;

namespace RalsaFen.Controls.Controls.Scrolling;

public sealed class ScrollBar : System.Windows.Controls.Primitives.ScrollBar
{
    static ScrollBar()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollBar), new FrameworkPropertyMetadata(typeof(ScrollBar)));
    }
}
