/*
 * Attached behavior that opens an element's ContextMenu as a popover on a left click or on
 * Space/Enter, not through the usual context-menu gesture. Setting UseContextMenuAsPopover to true
 * hooks the element's preview mouse and key events through weak handlers and turns off
 * ContextMenuService for it. Both input paths lead to ExecuteCommandAndOpen, which runs a
 * ButtonBase command if it can execute and then opens the menu with custom placement. A private
 * IsPopoverOpen flag on the ContextMenu is set on open and cleared on Closed, so a repeated click
 * closes the menu unless ReopenOnRepeatedClick is true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

public static class PopoverBehavior
{
    public static readonly DependencyProperty UseContextMenuAsPopoverProperty =
        DependencyProperty.RegisterAttached(
            "UseContextMenuAsPopover", typeof(bool), typeof(PopoverBehavior), new PropertyMetadata(false, OnUseContextMenuAsPopoverChanged));

    public static readonly DependencyProperty ReopenOnRepeatedClickProperty =
        DependencyProperty.RegisterAttached(
            "ReopenOnRepeatedClick", typeof(bool), typeof(PopoverBehavior), new PropertyMetadata(false));

    /// <summary>
    /// Kept on the ContextMenu, not on the owning element, and private so only this class sets or
    /// clears it.
    /// </summary>
    private static readonly DependencyProperty IsPopoverOpenProperty =
        DependencyProperty.RegisterAttached(
            "IsPopoverOpen", typeof(bool), typeof(PopoverBehavior), new PropertyMetadata(false));

    public static bool GetUseContextMenuAsPopover(DependencyObject obj)
    {
        return (bool)obj.GetValue(UseContextMenuAsPopoverProperty);
    }

    public static void SetUseContextMenuAsPopover(DependencyObject obj, bool value)
    {
        obj.SetValue(UseContextMenuAsPopoverProperty, value);
    }

    public static bool GetReopenOnRepeatedClick(DependencyObject obj)
    {
        return (bool)obj.GetValue(ReopenOnRepeatedClickProperty);
    }

    public static void SetReopenOnRepeatedClick(DependencyObject obj, bool value)
    {
        obj.SetValue(ReopenOnRepeatedClickProperty, value);
    }

    private static bool GetIsPopoverOpen(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsPopoverOpenProperty);
    }

    private static void SetIsPopoverOpen(DependencyObject obj, bool value)
    {
        obj.SetValue(IsPopoverOpenProperty, value);
    }

    private static void OnUseContextMenuAsPopoverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement element)
        {
            return;
        }

        // Removing both handlers first means setting the property to true twice leaves one
        // subscription, and setting it to false leaves none.
        WeakEventManager<FrameworkElement, KeyEventArgs>.RemoveHandler(element, nameof(UIElement.PreviewKeyDown), ButtonDown);
        WeakEventManager<FrameworkElement, MouseButtonEventArgs>.RemoveHandler(element, nameof(UIElement.PreviewMouseLeftButtonDown), OnLeftClick);

        if ((bool)e.NewValue)
        {
            WeakEventManager<FrameworkElement, KeyEventArgs>.AddHandler(element, nameof(UIElement.PreviewKeyDown), ButtonDown);
            WeakEventManager<FrameworkElement, MouseButtonEventArgs>.AddHandler(element, nameof(UIElement.PreviewMouseLeftButtonDown), OnLeftClick);
            // context menu shouldn't toggle
            ContextMenuService.SetIsEnabled(element, false);
        }
        else
        {
            ContextMenuService.SetIsEnabled(element, true);
        }
    }

    private static void ButtonDown(object sender, KeyEventArgs e)
    {
        // Keys already handled elsewhere are left alone, as is an element with no menu to open.
        if (sender is not FrameworkElement item || item.ContextMenu is null || e.Handled)
        {
            return;
        }

        if (e.Key != Key.Space && e.Key != Key.Enter)
        {
            return;
        }

        ExecuteCommandAndOpen(item);
        e.Handled = true;
    }

    private static void OnLeftClick(object sender, MouseButtonEventArgs e)
    {
        if (sender is not FrameworkElement item || item.ContextMenu is null || e.Handled)
        {
            return;
        }

        // Marked handled before choosing an action, so later handlers that skip handled events
        // don't also react to this press.
        e.Handled = true;

        // Example: the first click opens the menu and sets the flag to true; with
        // ReopenOnRepeatedClick false, a second click takes this branch and closes it, while with
        // it true the command runs and the menu is placed and opened again.
        if (!GetReopenOnRepeatedClick(item) && GetIsPopoverOpen(item.ContextMenu))
        {
            SetIsPopoverOpen(item.ContextMenu, false);
            item.ContextMenu.IsOpen = false;
        }
        else
        {
            ExecuteCommandAndOpen(item);
        }
    }

    private static void ExecuteCommandAndOpen(FrameworkElement element)
    {
        // The command gets the button's CommandParameter, both for CanExecute and Execute.
        if (element is ButtonBase { Command: { } command } buttonBase && command.CanExecute(buttonBase.CommandParameter))
        {
            buttonBase.Command.Execute(buttonBase.CommandParameter);
        }

        OpenContextMenu(element);
    }

    internal static void OpenContextMenu(FrameworkElement element)
    {
        if (element.ContextMenu is null)
        {
            return;
        }

        element.ContextMenu.PlacementTarget = element;
        // Custom placement makes the popup ask CustomPopupPlacementCallback for its position; the
        // DataContext is copied so bindings in the menu resolve against the element's data.
        element.ContextMenu.Placement = PlacementMode.Custom;
        element.ContextMenu.DataContext = element.DataContext;

        element.ContextMenu.CustomPopupPlacementCallback = (_, _, _) =>
            PanelPlacementCalculator.CalculatePopoverPlacement(element, element.ContextMenu as Popover);

        SetIsPopoverOpen(element.ContextMenu, true);

        // Removing before adding keeps a single Closed handler however many times the menu is
        // opened.
        WeakEventManager<ContextMenu, RoutedEventArgs>.RemoveHandler(element.ContextMenu, nameof(ContextMenu.Closed), OnContextMenuClosed);
        WeakEventManager<ContextMenu, RoutedEventArgs>.AddHandler(element.ContextMenu, nameof(ContextMenu.Closed), OnContextMenuClosed);
        element.ContextMenu.IsOpen = true;
    }

    private static void OnContextMenuClosed(object sender, RoutedEventArgs e)
    {
        if (sender is not ContextMenu contextMenu)
        {
            return;
        }

        // Runs on every close, by click-away or by an item, so the next click opens the menu again
        // instead of toggling it shut.
        SetIsPopoverOpen(contextMenu, false);
    }
}
