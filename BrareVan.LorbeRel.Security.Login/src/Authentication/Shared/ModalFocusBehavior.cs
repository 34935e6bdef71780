/*
 * Attached property that links an element's keyboard focus to its visibility. Setting
 * FocusWhenVisible to true subscribes to IsVisibleChanged. When the element becomes visible and is
 * loaded, focus is queued at Input priority. When the element becomes hidden while holding focus,
 * focus moves to the first element of the enclosing Modal, or else to the next element.
 */
using System.Windows;
using System.Windows.Input;
using BrareVan.UI.Aurora.Controls.Controls.Layout;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.LorbeRel.Security.Authentication.Shared;

public static class ModalFocusBehavior
{
    public static readonly DependencyProperty FocusWhenVisibleProperty =
        DependencyProperty.RegisterAttached(
            "FocusWhenVisible",
            typeof(bool),
            typeof(ModalFocusBehavior),
            new PropertyMetadata(false, OnFocusWhenVisibleChanged));

    public static bool GetFocusWhenVisible(DependencyObject dependencyObject) =>
        (bool)dependencyObject.GetValue(FocusWhenVisibleProperty);

    public static void SetFocusWhenVisible(DependencyObject dependencyObject, bool value) =>
        dependencyObject.SetValue(FocusWhenVisibleProperty, value);

    private static void OnFocusWhenVisibleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        if (dependencyObject is not FrameworkElement element)
        {
            return;
        }

        // The handler is removed before any re-add, so setting true repeatedly attaches it only
        // once, and setting false leaves it detached.
        element.IsVisibleChanged -= OnIsVisibleChanged;
        if ((bool)e.NewValue)
        {
            element.IsVisibleChanged += OnIsVisibleChanged;
        }
    }

    private static void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        var element = (FrameworkElement)sender;
        if (!(bool)e.NewValue)
        {
            ReleaseFocus(element);
            return;
        }

        // An element that is not yet loaded gets no focus request from this handler.
        if (!element.IsLoaded)
        {
            return;
        }

        // Focus is deferred to Input priority rather than set inside the visibility change.
        element.Dispatcher.BeginInvoke(
            System.Windows.Threading.DispatcherPriority.Input,
            new Action(() => Focus(element)));
    }

    private static void Focus(FrameworkElement element)
    {
        // Visibility is checked again because the element may have been hidden before the queued
        // call ran.
        if (element.IsVisible)
        {
            element.Focus();
        }
    }

    private static void ReleaseFocus(FrameworkElement element)
    {
        if (!element.IsKeyboardFocusWithin)
        {
            return;
        }

        var parentModal = element.FindParent<Modal>();
        // A missing Modal (null) or a failed move both count as not moved, which triggers the
        // Next-element fallback.
        var moved = parentModal?.MoveFocus(new TraversalRequest(FocusNavigationDirection.First)) == true;
        if (!moved)
        {
            element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
