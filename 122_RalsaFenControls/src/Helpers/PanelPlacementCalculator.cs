using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using RalsaFen.Controls.Controls.Window;
using ToolTip = RalsaFen.Controls.Controls.ToolTip.ToolTip;

namespace RalsaFen.Controls.Helpers;

/// <summary>
/// WPF places popups at the top-left corner by default; this places tooltips centred under their
/// element, context menus under their button and windows centred on their parent.
/// </summary>
public static class PanelPlacementCalculator
{
    public static void CenterWindowWithShadow(MelranexWindow window, WindowPlacementParentMode windowPlacementParentMode = WindowPlacementParentMode.ParentWindow)
    {
        System.Windows.Window? parentWindow = windowPlacementParentMode == WindowPlacementParentMode.Owner ? window.Owner : window.ParentWindow;
        if (parentWindow is null)
        {
            return;
        }

        double parentTop = parentWindow.WindowState == WindowState.Maximized ? 0 : parentWindow.Top;
        double parentLeft = parentWindow.WindowState == WindowState.Maximized ? 0 : parentWindow.Left;
        double parentHeight = parentWindow.ActualHeight - parentWindow.Padding.Bottom - parentWindow.Padding.Top;
        double windowHeight = window.ActualHeight - window.Padding.Bottom - window.Padding.Top;
        double parentWidth = parentWindow.ActualWidth - parentWindow.Padding.Left - parentWindow.Padding.Right;
        double windowWidth = window.ActualWidth - window.Padding.Left - window.Padding.Right;

        window.Top = parentTop + (parentHeight - windowHeight) / 2 + parentWindow.Padding.Top - window.Padding.Top;
        window.Left = parentLeft + (parentWidth - windowWidth) / 2 + parentWindow.Padding.Left - window.Padding.Left;
    }

    public static void OnToolTipOpening(object sender, ToolTipEventArgs e)
    {
        if (sender is not FrameworkElement { ToolTip: ToolTip toolTip } element)
        {
            return;
        }

        toolTip.PlacementTarget = element;
        toolTip.Placement = PlacementMode.Custom;
        toolTip.CustomPopupPlacementCallback = (_, _, _) => toolTip.Visibility == Visibility.Collapsed
            ? [new CustomPopupPlacement(new Point(0, 0), PopupPrimaryAxis.Horizontal)]
            : [new CustomPopupPlacement(new Point((element.ActualWidth - toolTip.ActualWidth) / 2 * DisplayHelper.GetWindowsDisplayScaling(),
                element.ActualHeight * DisplayHelper.GetWindowsDisplayScaling()), PopupPrimaryAxis.Horizontal)];
    }

    public static void OnToolTipClosing(object sender, ToolTipEventArgs e)
    {
        if (sender is FrameworkElement { ToolTip: ToolTip toolTip })
        {
            toolTip.Dispose();
        }
    }

    public static void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
        if (sender is FrameworkElement { ContextMenu: { } contextMenu } element)
        {
            contextMenu.PlacementTarget = element;
            contextMenu.Placement = PlacementMode.Bottom;
        }
    }
}
