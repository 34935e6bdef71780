/*
 * Subclasses the WPF ScrollBar so that WPF looks up its default style under this type.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Scrolling;

public sealed class ScrollBar : System.Windows.Controls.Primitives.ScrollBar
{
    static ScrollBar()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollBar), new FrameworkPropertyMetadata(typeof(ScrollBar)));
    }
}
