/*
 * Keeps WPF scroll viewer behavior, but lets arrow keys from inner elements pass when the viewer
 * is already at that edge, so another handler can act on them.
 */
using System.Windows;
using System.Windows.Input;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Scrolling;

public class ScrollViewer : System.Windows.Controls.ScrollViewer
{
    static ScrollViewer()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollViewer), new FrameworkPropertyMetadata(typeof(ScrollViewer)));
    }
    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Skipping the base call leaves the event unhandled here, while keys raised on the viewer
        // itself still scroll.
        if (!e.Handled && e.OriginalSource != this && IsArrowKeyWithNothingLeftToScroll(e.Key))
        {
            return;
        }

        base.OnKeyDown(e);
    }

    private bool IsArrowKeyWithNothingLeftToScroll(Key key)
    {
        var isRTL = FlowDirection == FlowDirection.RightToLeft;
        return key switch
        {
            Key.Up => VerticalOffset <= 0,
            Key.Down => VerticalOffset >= ScrollableHeight,
            Key.Left => isRTL ? HorizontalOffset >= ScrollableWidth : HorizontalOffset <= 0,
            Key.Right => isRTL ? HorizontalOffset <= 0 : HorizontalOffset >= ScrollableWidth,
            _ => false,
        };
    }
}
