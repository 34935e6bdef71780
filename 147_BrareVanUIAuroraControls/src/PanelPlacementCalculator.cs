/*
 * Positions windows, tooltips and popovers relative to their parent or anchor element. Tooltip
 * opening swaps in a custom placement callback that centres the tooltip below its element.
 * Popovers are placed below their parent according to their horizontal anchor. Both scale their
 * offsets by the factor from DisplayHelper.
 */
using BrareVan.UI.Aurora.Controls.Controls.Layout;
using BrareVan.UI.Aurora.Controls.Helpers;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Shared;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ToolTip = BrareVan.UI.Aurora.Controls.Controls.Layout.ToolTip;
using Window = BrareVan.UI.Aurora.Controls.Controls.Layout.Window;

namespace BrareVan.UI.Aurora.Controls;

/// <summary>
/// Windows (WPF) Pannels default placement is top-left corner. This class helps calculating
/// placement for different pannel objects in the application.
/// </summary>
public static class PanelPlacementCalculator
{
    public static void CenterWindowWithShadow(Window window, WindowPlacementParentMode windowPlacementParentMode = WindowPlacementParentMode.ParentWindow)
    {
        // Any other mode, or a parent that is null, leaves the window where it is.
        System.Windows.Window? parentWindow = windowPlacementParentMode switch
        {
            WindowPlacementParentMode.Owner => window.Owner,
            WindowPlacementParentMode.ParentWindow => window.ParentWindow,
            _ => null
        };

        if (parentWindow is null)
        {
            return;
        }

        // A maximized parent is treated as sitting at the origin, and its stored Top and Left are
        // ignored.
        double parentTop = parentWindow.WindowState == WindowState.Maximized ? 0 : parentWindow.Top;
        double parentLeft = parentWindow.WindowState == WindowState.Maximized ? 0 : parentWindow.Left;
        double parentHeight = parentWindow.ActualHeight - parentWindow.Padding.Bottom - parentWindow.Padding.Top;
        double windowHeight = window.ActualHeight - window.Padding.Bottom - window.Padding.Top;
        double parentWidth = parentWindow.ActualWidth - parentWindow.Padding.Left - parentWindow.Padding.Right;
        double windowWidth = window.ActualWidth - window.Padding.Left - window.Padding.Right;

        // Centring uses the area inside each padding and then shifts back by the paddings. For
        // example, a parent height of 800 with padding 20/20 and a window of 400 with padding
        // 10/10 gives 0 + (760 - 380)/2 + 20 - 10 = 200.
        window.Top = parentTop + (parentHeight - windowHeight) / 2 + parentWindow.Padding.Top - window.Padding.Top;
        window.Left = parentLeft + (parentWidth - windowWidth) / 2 + parentWindow.Padding.Left - window.Padding.Left;
    }

    public static void OnToolTipOpening(object sender, ToolTipEventArgs e)
    {
        if (sender is not FrameworkElement frameworkElement ||
            frameworkElement.ToolTip is not ToolTip toolTip)
        {
            return;
        }

        // The sender is used as the lock object, so two openings on the same element can't
        // interleave these three assignments.
        lock (sender)
        {
            toolTip.PlacementTarget = frameworkElement;
            toolTip.Placement = PlacementMode.Custom;
            // WPF calls this callback when it positions the popup. Its arguments are ignored, and
            // placement is computed from the sizes at that moment.
            toolTip.CustomPopupPlacementCallback = (_, _, _) => CalculatePopupPlacement(frameworkElement, toolTip);
        }
    }

    public static void OnToolTipClosing(object sender, ToolTipEventArgs e)
    {
        if (sender is not FrameworkElement frameworkElement)
        {
            return;
        }

        if (frameworkElement.ToolTip is not ToolTip toolTip)
        {
            return;
        }

        // Only tooltips of this library's ToolTip type are disposed on close.
        toolTip.Dispose();
    }

    internal static CustomPopupPlacement[] CalculatePopoverPlacement(FrameworkElement popoverParentElement, Popover? popover)
    {
        if (popover is null)
        {
            return [];
        }

        // A collapsed popover gets one placement at the origin rather than an empty array.
        if (popover.Visibility == Visibility.Collapsed)
        {
            return [new CustomPopupPlacement(new Point(0, 0), PopupPrimaryAxis.Horizontal)];
        }

        var windowsScaling = DisplayHelper.GetWindowsDisplayScaling();
        var anchorTopMargin = popover.ContextMenuBorder?.Margin.Top ?? 0;
        var anchorLeftMargin = popover.ContextMenuBorder?.Margin.Left ?? 0;
        var anchorRightMargin = popover.ContextMenuBorder?.Margin.Right ?? 0;
        // The popover sits below the parent, pulled up by the border's top margin and pushed down
        // by TopSpacing.
        var topOffset = popoverParentElement.ActualHeight - anchorTopMargin + popover.TopSpacing;
        // Left lines up the border's left edges and Right lines up the right edges; anything else
        // centres the popover. For example, a parent width of 200 and a popover of 120 give 40.
        var horizontalOffset = popover.HorizontalAnchor switch
        {
            HorizontalAnchorAlignment.Left => -anchorLeftMargin + 1,
            HorizontalAnchorAlignment.Center => popoverParentElement.ActualWidth / 2 - popover.ActualWidth / 2,
            HorizontalAnchorAlignment.Right => popoverParentElement.ActualWidth - popover.ActualWidth + anchorRightMargin + 1,
            _ => popoverParentElement.ActualWidth / 2 - popover.ActualWidth / 2
        };

        // Offsets are multiplied by the display scaling, so at a factor of 1.5 an offset of 40
        // becomes 60.
        return [new CustomPopupPlacement(new Point(horizontalOffset * windowsScaling, topOffset * windowsScaling), PopupPrimaryAxis.Horizontal)];
    }

    private static CustomPopupPlacement[] CalculatePopupPlacement(FrameworkElement frameworkElement, ToolTip toolTip)
    {
        if (toolTip.Visibility == Visibility.Collapsed)
        {
            return [new CustomPopupPlacement(new Point(0, 0), PopupPrimaryAxis.Horizontal)];
        }

        var windowsScaling = DisplayHelper.GetWindowsDisplayScaling();
        var topOffset = frameworkElement.ActualHeight;
        // A tooltip wider than its element gets a negative offset. For example, an element of 50
        // and a tooltip of 90 give -20.
        var horizontalOffset = (frameworkElement.ActualWidth - toolTip.ActualWidth) / 2;

        return [new CustomPopupPlacement(new Point(horizontalOffset * windowsScaling, topOffset * windowsScaling), PopupPrimaryAxis.Horizontal)];
    }
}
