/*
 * Mirrors the width of any element marked with the attached flag onto NavigationSidebarWidth of
 * the window that contains it, once when the element loads and again on every size change. Turning
 * the flag on or off only adds or removes the two event handlers; the value already written to the
 * window stays.
 */
using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Layout;

/// <summary>
/// Declarative bridge between a FrameworkElement's ActualWidth and
/// <see cref="LayoutMetrics.NavigationSidebarWidthProperty"/> on its containing Window.
/// Replaces per-element SizeChanged handlers that callers had to add in code-behind.
/// </summary>
public static class LayoutMetricsPublisher
{
    public static readonly DependencyProperty PublishesNavigationSidebarWidthProperty =
        DependencyProperty.RegisterAttached(
            "PublishesNavigationSidebarWidth", typeof(bool), typeof(LayoutMetricsPublisher),
            new PropertyMetadata(false, OnChanged));

    public static bool GetPublishesNavigationSidebarWidth(DependencyObject d) =>
        (bool)d.GetValue(PublishesNavigationSidebarWidthProperty);

    public static void SetPublishesNavigationSidebarWidth(DependencyObject d, bool value) =>
        d.SetValue(PublishesNavigationSidebarWidthProperty, value);

    private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement fe)
        {
            return;
        }

        // Handlers are removed before being re-added so that setting true again does not subscribe
        // twice.
        fe.SizeChanged -= OnSizeChanged;
        fe.Loaded -= OnLoaded;

        if ((bool)e.NewValue)
        {
            fe.SizeChanged += OnSizeChanged;
            fe.Loaded += OnLoaded;
        }
    }

    /// <summary>
    /// Publishes ActualWidth at load, so the window gets a value even if no size change reaches it
    /// while the element is in the window.
    /// </summary>
    private static void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (sender is FrameworkElement fe)
        {
            PublishNavigationSidebarWidth(fe, fe.ActualWidth);
        }
    }

    private static void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        if (sender is FrameworkElement fe)
        {
            PublishNavigationSidebarWidth(fe, e.NewSize.Width);
        }
    }

    private static void PublishNavigationSidebarWidth(FrameworkElement fe, double width)
    {
        Window? window = Window.GetWindow(fe);
        // Outside a window nothing is published.
        if (window is null)
        {
            return;
        }

        LayoutMetrics.SetNavigationSidebarWidth(window, width);
    }
}
