/*
 * Forwards a toast content element's IsRunning flag to RunningBorderBehavior.IsRunning on the
 * nearest enclosing Notification. The value is pushed when the flag changes and again on every
 * Loaded event of the element. This matters because the Notification ancestor may only exist in
 * the visual tree after the element has loaded. If no Notification ancestor is found, nothing is
 * changed.
 */
using System.Windows;
using BrareVan.UI.Aurora.Controls.Behaviors;
using BrareVan.UI.Aurora.Controls.Controls.Notifications;
using DependencyObject = System.Windows.DependencyObject;
using VisualTreeHelper = System.Windows.Media.VisualTreeHelper;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Behaviors;

internal static class ToastRunningBorderBehavior
{
    /// <summary>
    /// The default is false, and only a real change to the value runs the handler.
    /// </summary>
    public static readonly DependencyProperty IsRunningProperty = DependencyProperty.RegisterAttached(
        "IsRunning",
        typeof(bool),
        typeof(ToastRunningBorderBehavior),
        new PropertyMetadata(false, OnIsRunningChanged));

    public static void SetIsRunning(DependencyObject element, bool value)
    {
        element.SetValue(IsRunningProperty, value);
    }

    public static bool GetIsRunning(DependencyObject element)
    {
        return (bool)element.GetValue(IsRunningProperty);
    }

    private static void OnIsRunningChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement element)
        {
            return;
        }

        // Removing before adding keeps a single Loaded subscription. It stays attached, so each
        // later load re-applies the current value.
        element.Loaded -= OnLoaded;
        element.Loaded += OnLoaded;
        ApplyToContainer(element);
    }

    private static void OnLoaded(object sender, RoutedEventArgs e)
    {
        ApplyToContainer((FrameworkElement)sender);
    }

    private static void ApplyToContainer(FrameworkElement element)
    {
        if (FindContainer(element) is { } notification)
        {
            RunningBorderBehavior.SetIsRunning(notification, GetIsRunning(element));
        }
    }

    /// <summary>
    /// The search starts at the parent, so the element itself is never returned even if it is a
    /// Notification.
    /// </summary>
    private static Notification FindContainer(DependencyObject element)
    {
        for (DependencyObject current = VisualTreeHelper.GetParent(element); current is not null; current = VisualTreeHelper.GetParent(current))
        {
            if (current is Notification notification)
            {
                return notification;
            }
        }

        return null;
    }
}
