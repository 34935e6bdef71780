/*
 * Attached behavior that remembers which element inside a host last got keyboard focus and returns
 * focus to it when the host loads. Enabling the behavior subscribes the host to GotKeyboardFocus,
 * which records each focused descendant in a private attached property. It also subscribes the
 * host to Loaded, which queues a restore. Disabling clears the remembered element.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace BrareVan.LorbeRel.Shell.Settings.Behaviors;

internal static class FocusReturnBehavior
{
    public static readonly DependencyProperty EnabledProperty =
        DependencyProperty.RegisterAttached(
            "Enabled",
            typeof(bool),
            typeof(FocusReturnBehavior),
            new PropertyMetadata(false, OnEnabledChanged));

    private static readonly DependencyProperty LastFocusedProperty =
        DependencyProperty.RegisterAttached(
            "LastFocused",
            typeof(UIElement),
            typeof(FocusReturnBehavior));

    public static bool GetEnabled(DependencyObject element)
        => (bool)element.GetValue(EnabledProperty);

    public static void SetEnabled(DependencyObject element, bool value)
        => element.SetValue(EnabledProperty, value);

    private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement host)
        {
            return;
        }

        // Removing the handlers first means setting the value to true twice never attaches them
        // twice.
        host.GotKeyboardFocus -= OnGotKeyboardFocus;
        host.Loaded -= OnLoaded;

        if ((bool)e.NewValue)
        {
            host.GotKeyboardFocus += OnGotKeyboardFocus;
            host.Loaded += OnLoaded;
        }
        else
        {
            host.ClearValue(LastFocusedProperty);
        }
    }

    private static void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        // Focus landing on the host itself is not recorded, so the host is never a restore target.
        if (e.NewFocus is UIElement element && element != sender)
        {
            ((DependencyObject)sender).SetValue(LastFocusedProperty, element);
        }
    }

    private static void OnLoaded(object sender, RoutedEventArgs e)
    {
        var host = (FrameworkElement)sender;
        // Queuing at Input priority lets work waiting at higher priorities run before focus is
        // checked.
        host.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => RestoreFocus(host)));
    }

    private static void RestoreFocus(FrameworkElement host)
    {
        // The restore happens only while the window itself holds focus, so focus already placed on
        // some element is left alone.
        if (!host.IsVisible || Keyboard.FocusedElement is not Window)
        {
            return;
        }

        if (host.GetValue(LastFocusedProperty) is UIElement last &&
            last.IsVisible &&
            host.IsAncestorOf(last))
        {
            last.Focus();
        }
    }
}
