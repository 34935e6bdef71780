using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RalsaFen.Controls.Controls;

/// <summary>Scroll viewer hosting a page's content.</summary>
public class ScrollHost : ScrollViewer
{
}

/// <summary>Attached TrackNavigation: keyboard focus moving inside the element brings the focused element into view.</summary>
public static class FocusTracker
{
    public static readonly DependencyProperty TrackNavigationProperty = DependencyProperty.RegisterAttached(
        "TrackNavigation", typeof(bool), typeof(FocusTracker), new PropertyMetadata(false, OnTrackNavigationChanged));

    public static bool GetTrackNavigation(DependencyObject element) => (bool)element.GetValue(TrackNavigationProperty);

    public static void SetTrackNavigation(DependencyObject element, bool value) => element.SetValue(TrackNavigationProperty, value);

    private static void OnTrackNavigationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not UIElement element)
        {
            return;
        }

        element.GotKeyboardFocus -= OnGotKeyboardFocus;
        if ((bool)e.NewValue)
        {
            element.GotKeyboardFocus += OnGotKeyboardFocus;
        }
    }

    private static void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        => (e.NewFocus as FrameworkElement)?.BringIntoView();
}

/// <summary>Button showing a single vector icon.</summary>
public class IconContainer : Button
{
    public static readonly DependencyProperty IconDataProperty = DependencyProperty.Register(nameof(IconData), typeof(Geometry), typeof(IconContainer));

    static IconContainer() => DefaultStyleKeyProperty.OverrideMetadata(typeof(IconContainer), new FrameworkPropertyMetadata(typeof(IconContainer)));

    public Geometry? IconData
    {
        get => (Geometry?)GetValue(IconDataProperty);
        set => SetValue(IconDataProperty, value);
    }
}
