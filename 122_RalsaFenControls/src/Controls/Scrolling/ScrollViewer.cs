/*
 * Subclasses the WPF scroll viewer only to point its default style key at this type, so a style
 * keyed on it applies.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;

namespace RalsaFen.Controls.Controls.Scrolling
{
    public class ScrollViewer : System.Windows.Controls.ScrollViewer
    {
        static ScrollViewer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ScrollViewer),
                new FrameworkPropertyMetadata(typeof(ScrollViewer)));
        }
    }
}
