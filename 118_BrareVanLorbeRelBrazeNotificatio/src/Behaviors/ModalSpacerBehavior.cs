/*
 * Attached-property behavior that records how far an element sits below the top of its enclosing
 * ModalNotificationView. Setting MeasureTopOffset to true on a FrameworkElement hooks its Loaded
 * and SizeChanged events, and setting it to false unhooks them. Each of those events runs
 * UpdateOffset. UpdateOffset converts the element's origin into dialog coordinates and writes the
 * Y value into MeasuredTopOffset, where bindings can read it. Until the first measurement,
 * MeasuredTopOffset stays at its default of 0.
 */
using System;
using System.Windows;
using System.Windows.Media;
using BrareVan.LorbeRel.BrazeNotifications.Views;

namespace BrareVan.LorbeRel.BrazeNotifications.Behaviors;

/// <summary>
/// Measures how far an element sits from the top of the enclosing modal notification view.
/// </summary>
public static partial class ModalSpacerBehavior
{
    /// <summary>
    /// Opt-in switch that defaults to false. WPF calls OnMeasureTopOffsetChanged only when the
    /// value actually changes, so setting true twice does not subscribe twice.
    /// </summary>
    public static readonly DependencyProperty MeasureTopOffsetProperty =
        DependencyProperty.RegisterAttached(
            "MeasureTopOffset",
            typeof(bool),
            typeof(ModalSpacerBehavior),
            new PropertyMetadata(false, OnMeasureTopOffsetChanged));

    /// <summary>
    /// Output value in the dialog's coordinate space. It reads 0 until a measurement succeeds.
    /// </summary>
    public static readonly DependencyProperty MeasuredTopOffsetProperty =
        DependencyProperty.RegisterAttached(
            "MeasuredTopOffset",
            typeof(double),
            typeof(ModalSpacerBehavior),
            new PropertyMetadata(0d));

    public static void SetMeasureTopOffset(DependencyObject element, bool value)
        => element.SetValue(MeasureTopOffsetProperty, value);

    public static bool GetMeasureTopOffset(DependencyObject element)
        => (bool)element.GetValue(MeasureTopOffsetProperty);

    public static void SetMeasuredTopOffset(DependencyObject element, double value)
        => element.SetValue(MeasuredTopOffsetProperty, value);

    public static double GetMeasuredTopOffset(DependencyObject element)
        => (double)element.GetValue(MeasuredTopOffsetProperty);

    private static void OnMeasureTopOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Loaded and SizeChanged exist only on FrameworkElement, so other objects are ignored.
        if (d is not FrameworkElement element)
        {
            return;
        }

        if ((bool)e.NewValue)
        {
            // The handlers are static method groups, so the matching -= calls below remove exactly
            // these subscriptions.
            element.Loaded += OnElementLoaded;
            element.SizeChanged += OnElementSizeChanged;
        }
        else
        {
            element.Loaded -= OnElementLoaded;
            element.SizeChanged -= OnElementSizeChanged;
        }
    }

    private static void OnElementLoaded(object sender, RoutedEventArgs e) => UpdateOffset((FrameworkElement)sender);

    private static void OnElementSizeChanged(object sender, SizeChangedEventArgs e) => UpdateOffset((FrameworkElement)sender);

    private static void UpdateOffset(FrameworkElement element)
    {
        // This guard skips elements outside any dialog, such as those not yet in the visual tree,
        // because TransformToAncestor throws when the target is not an ancestor.
        if (FindAncestor<ModalNotificationView>(element) is not { } dialog || !element.IsDescendantOf(dialog))
        {
            return;
        }

        var transform = element.TransformToAncestor(dialog);
        // Transforming the element's (0,0) origin gives its top-left corner relative to the
        // dialog, and Y is the distance from the dialog's top.
        var topLeft = transform.Transform(new Point());

        // The 0.5 tolerance ignores subpixel jitter and avoids needless change notifications. For
        // example, a stored 120 with a new 120.3 is kept, while a new 121 is written.
        if (Math.Abs(GetMeasuredTopOffset(element) - topLeft.Y) > 0.5)
        {
            SetMeasuredTopOffset(element, topLeft.Y);
        }
    }
}
