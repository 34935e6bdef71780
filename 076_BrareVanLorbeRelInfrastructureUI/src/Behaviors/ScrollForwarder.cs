/*
 * An attached behavior that reroutes mouse wheel input over an element containing a ScrollViewer
 * located with FindChild. Setting Mode to anything but Disabled hooks PreviewMouseWheel. In Both
 * mode, the inner viewer scrolls horizontally while it can still move in the wheel's direction.
 * Otherwise, when the inner viewer cannot scroll vertically that way, the wheel is re-raised as
 * MouseWheel on a parent ScrollViewer. In every other case, normal routing lets the inner viewer
 * scroll itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalsaFen.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Behaviors;

public static class ScrollForwarder
{
    public static readonly DependencyProperty ModeProperty = DependencyProperty.RegisterAttached(
        "Mode",
        typeof(ScrollForwardMode),
        typeof(ScrollForwarder),
        new PropertyMetadata(ScrollForwardMode.Disabled, OnModeChanged));

    public static void SetMode(DependencyObject element, ScrollForwardMode value)
        => element.SetValue(ModeProperty, value);

    public static ScrollForwardMode GetMode(DependencyObject element)
        => (ScrollForwardMode)element.GetValue(ModeProperty);

    private static void OnModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not UIElement element)
        {
            return;
        }

        if ((ScrollForwardMode)e.NewValue is not ScrollForwardMode.Disabled)
        {
            element.PreviewMouseWheel += OnPreviewMouseWheel;
        }
        else
        {
            element.PreviewMouseWheel -= OnPreviewMouseWheel;
        }
    }

    private static void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        if (sender is not DependencyObject owner)
        {
            return;
        }

        // The mode is re-read per event because one static handler serves every element.
        ScrollForwardMode mode = GetMode(owner);
        if (mode is ScrollForwardMode.Disabled)
        {
            return;
        }

        ScrollViewer scrollViewer = owner.FindChild<ScrollViewer>();
        // With no nested viewer, the event is left untouched.
        if (scrollViewer is null)
        {
            return;
        }

        // A positive Delta counts as up, and in Both mode also as leftward.
        bool scrollingUp = e.Delta > 0;

        // Try horizontal scroll when mode allows both and there is horizontal content to scroll.
        if (mode is ScrollForwardMode.Both
            && scrollViewer.ScrollableWidth > 0
            && ((scrollingUp && scrollViewer.HorizontalOffset > 0)
                || (!scrollingUp && scrollViewer.HorizontalOffset < scrollViewer.ScrollableWidth)))
        {
            // Handling the preview keeps the inner viewer from also scrolling vertically on this
            // wheel notch.
            e.Handled = true;
            // Subtracting Delta moves the offset: at offset 100 with Delta 120 the target is -20,
            // which ScrollViewer clamps to 0; with Delta -120 at offset 0 the target is 120.
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - e.Delta);
            return;
        }

        // ScrollableHeight 0 means there is no vertical content, which the condition below also
        // forwards.
        bool canScrollUp = scrollViewer.VerticalOffset > 0;
        bool canScrollDown = scrollViewer.VerticalOffset < scrollViewer.ScrollableHeight;

        // Bubble only when the nested scroll viewer cannot scroll in the requested vertical direction.
        if (scrollViewer.ScrollableHeight == 0
            || (scrollingUp && !canScrollUp)
            || (!scrollingUp && !canScrollDown))
        {
            // Without a parent viewer the event stays unhandled and the inner viewer processes it
            // as usual.
            ScrollViewer? parent = scrollViewer.FindParent<ScrollViewer>();
            if (parent is not null)
            {
                // The original event is handled so the inner viewer ignores it, and a fresh
                // MouseWheel with the same Delta, sourced from the owner, lets the parent scroll
                // instead.
                e.Handled = true;
                MouseWheelEventArgs newEvent = new(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = UIElement.MouseWheelEvent,
                    Source = sender,
                };

                parent.RaiseEvent(newEvent);
            }
        }
    }
}
