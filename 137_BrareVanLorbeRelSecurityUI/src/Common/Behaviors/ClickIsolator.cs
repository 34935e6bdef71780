/*
 * Defines the attached bool property Isolate. When it is set to true on a UIElement, each
 * left-button press on that element is marked handled, so handlers further along the route that
 * skip handled events never see it.
 */
using System.Windows;
using System.Windows.Input;

namespace BrareVan.LorbeRel.Security.UI.Common.Behaviors;

public static class ClickIsolator
{
    public static readonly DependencyProperty IsolateProperty =
        DependencyProperty.RegisterAttached(
            "Isolate",
            typeof(bool),
            typeof(ClickIsolator),
            new PropertyMetadata(false, OnIsolateChanged));

    public static void SetIsolate(DependencyObject element, bool value) =>
        element.SetValue(IsolateProperty, value);

    public static bool GetIsolate(DependencyObject element) =>
        (bool)element.GetValue(IsolateProperty);

    private static void OnIsolateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Only UIElement targets are wired; on any other object the value is stored but has no
        // effect.
        if (d is not UIElement element)
        {
            return;
        }

        if ((bool)e.NewValue)
        {
            element.MouseLeftButtonDown += OnMouseLeftButtonDown;
        }
        else
        {
            element.MouseLeftButtonDown -= OnMouseLeftButtonDown;
        }
    }

    private static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e) => e.Handled = true;
}
