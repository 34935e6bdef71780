/*
 * Moves keyboard focus to an element each time it becomes visible, once the attached
 * FocusWhenVisible flag is true. Setting the flag subscribes to IsVisibleChanged. A visible
 * element that is already loaded has focus queued on the dispatcher at Input priority, and one not
 * yet loaded waits for its Loaded event first. The queued call checks visibility again, since the
 * element may be hidden before it runs.
 */
using System.Windows;
using System.Windows.Threading;

namespace BrareVan.UI.Aurora.Controls.Behaviors;

public static class InitialFocusBehavior
{
    public static readonly DependencyProperty FocusWhenVisibleProperty =
        DependencyProperty.RegisterAttached(
            "FocusWhenVisible",
            typeof(bool),
            typeof(InitialFocusBehavior),
            new PropertyMetadata(defaultValue: false, OnFocusWhenVisibleChanged));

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

        // Both handlers are removed first, so setting true twice subscribes once and setting false
        // leaves no handler behind.
        element.IsVisibleChanged -= OnIsVisibleChanged;
        element.Loaded -= OnLoaded;

        if ((bool)e.NewValue)
        {
            element.IsVisibleChanged += OnIsVisibleChanged;
        }
    }

    private static void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is not true)
        {
            return;
        }

        var element = (FrameworkElement)sender;

        if (element.IsLoaded)
        {
            QueueFocus(element);
        }
        else
        {
            // Removed before adding, so several visibility changes before loading still leave a
            // single Loaded handler.
            element.Loaded -= OnLoaded;
            element.Loaded += OnLoaded;
        }
    }

    private static void OnLoaded(object sender, RoutedEventArgs e)
    {
        var element = (FrameworkElement)sender;
        // Unsubscribes itself, so focus is taken once for this load only.
        element.Loaded -= OnLoaded;
        QueueFocus(element);
    }

    private static void QueueFocus(FrameworkElement element)
    {
        element.Dispatcher.BeginInvoke(DispatcherPriority.Input, () => Focus(element));
    }

    private static void Focus(FrameworkElement element)
    {
        if (element.IsVisible)
        {
            element.Focus();
        }
    }
}
