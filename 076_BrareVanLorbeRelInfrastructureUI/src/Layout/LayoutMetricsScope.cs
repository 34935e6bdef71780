/*
 * Lets an element temporarily replace three of its window's LayoutMetrics values while it is
 * visible and puts the earlier values back when it hides. Setting any override property hooks
 * IsVisibleChanged; showing applies every override and hiding restores them. The window value in
 * force before the first override is parked in a private attached property on the element itself,
 * and a local value on that property, not its number, marks that a restore is pending. NaN in an
 * override means that metric is not overridden.
 */
using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Layout;

/// <summary>
/// Overrides LayoutMetrics inherited by descendants while this element is visible.
/// Saves the previous value when the element becomes visible, so you don't have to subscribe
/// to IsVisibleChanged manually.
/// </summary>
public static class LayoutMetricsScope
{
    /// <summary>
    /// The NaN default means no override; 0 is a real override that collapses the gap.
    /// </summary>
    public static readonly DependencyProperty OverrideContentLeftGapProperty =
        DependencyProperty.RegisterAttached(
            "OverrideContentLeftGap", typeof(double), typeof(LayoutMetricsScope),
            new PropertyMetadata(double.NaN, OnOverrideChanged));

    public static readonly DependencyProperty OverrideContentBlockWidthProperty =
        DependencyProperty.RegisterAttached(
            "OverrideContentBlockWidth", typeof(double), typeof(LayoutMetricsScope),
            new PropertyMetadata(double.NaN, OnOverrideChanged));

    public static readonly DependencyProperty OverrideContentRightGapProperty =
        DependencyProperty.RegisterAttached(
            "OverrideContentRightGap", typeof(double), typeof(LayoutMetricsScope),
            new PropertyMetadata(double.NaN, OnOverrideChanged));

    /// <summary>
    /// Saved slots default to NaN but are read only after a local value was set, and are cleared
    /// after restoring.
    /// </summary>
    private static readonly DependencyProperty SavedContentLeftGapProperty =
        DependencyProperty.RegisterAttached(
            "SavedContentLeftGap", typeof(double), typeof(LayoutMetricsScope),
            new PropertyMetadata(double.NaN));

    private static readonly DependencyProperty SavedContentBlockWidthProperty =
        DependencyProperty.RegisterAttached(
            "SavedContentBlockWidth", typeof(double), typeof(LayoutMetricsScope),
            new PropertyMetadata(double.NaN));

    private static readonly DependencyProperty SavedContentRightGapProperty =
        DependencyProperty.RegisterAttached(
            "SavedContentRightGap", typeof(double), typeof(LayoutMetricsScope),
            new PropertyMetadata(double.NaN));

    public static double GetOverrideContentLeftGap(DependencyObject d) =>
        (double)d.GetValue(OverrideContentLeftGapProperty);

    public static void SetOverrideContentLeftGap(DependencyObject d, double value) =>
        d.SetValue(OverrideContentLeftGapProperty, value);

    public static double GetOverrideContentBlockWidth(DependencyObject d) =>
        (double)d.GetValue(OverrideContentBlockWidthProperty);

    public static void SetOverrideContentBlockWidth(DependencyObject d, double value) =>
        d.SetValue(OverrideContentBlockWidthProperty, value);

    public static double GetOverrideContentRightGap(DependencyObject d) =>
        (double)d.GetValue(OverrideContentRightGapProperty);

    public static void SetOverrideContentRightGap(DependencyObject d, double value) =>
        d.SetValue(OverrideContentRightGapProperty, value);

    private static void OnOverrideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement fe)
        {
            return;
        }

        // Re-apply when visibility changes so a re-shown popup gets a fresh snapshot.
        fe.IsVisibleChanged -= OnIsVisibleChanged;
        // Adding only after the removal keeps a single handler however many of the three override
        // properties are set.
        fe.IsVisibleChanged += OnIsVisibleChanged;

        // A hidden element only subscribes; its override waits until it is shown.
        if (fe.IsVisible)
        {
            ApplyAllOverrides(fe);
        }
    }

    private static void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is not FrameworkElement fe)
        {
            return;
        }

        // Becoming hidden puts the saved window values back.
        if (fe.IsVisible)
        {
            ApplyAllOverrides(fe);
        }
        else
        {
            RestoreAllOverrides(fe);
        }
    }

    private static void ApplyAllOverrides(FrameworkElement fe)
    {
        Window? window = Window.GetWindow(fe);
        if (window is null)
        {
            return;
        }

        // Example: window ContentLeftGap 40 and override 0 gives saved 40 and window 0; hiding
        // then sets the window back to 40 and clears the slot.
        ApplyOverride(fe, window,
            OverrideContentLeftGapProperty,
            LayoutMetrics.ContentLeftGapProperty,
            SavedContentLeftGapProperty);

        ApplyOverride(fe, window,
            OverrideContentBlockWidthProperty,
            LayoutMetrics.ContentBlockWidthProperty,
            SavedContentBlockWidthProperty);

        ApplyOverride(fe, window,
            OverrideContentRightGapProperty,
            LayoutMetrics.ContentRightGapProperty,
            SavedContentRightGapProperty);
    }

    private static void RestoreAllOverrides(FrameworkElement fe)
    {
        // If the element is no longer in a window when hidden, the restore is skipped and the
        // saved value remains for a later restore.
        Window? window = Window.GetWindow(fe);
        if (window is null)
        {
            return;
        }

        RestoreOverride(fe, window, LayoutMetrics.ContentLeftGapProperty, SavedContentLeftGapProperty);
        RestoreOverride(fe, window, LayoutMetrics.ContentBlockWidthProperty, SavedContentBlockWidthProperty);
        RestoreOverride(fe, window, LayoutMetrics.ContentRightGapProperty, SavedContentRightGapProperty);
    }

    private static void RestoreOverride(
        FrameworkElement fe,
        Window window,
        DependencyProperty targetProp,
        DependencyProperty savedProp)
    {
        // Nothing is written when no snapshot exists, so a metric that was never overridden keeps
        // its current window value.
        if (fe.ReadLocalValue(savedProp) == DependencyProperty.UnsetValue)
        {
            return;
        }

        window.SetValue(targetProp, (double)fe.GetValue(savedProp));
        // Clearing lets the next apply take a fresh snapshot of the window.
        fe.ClearValue(savedProp);
    }

    private static void ApplyOverride(
        FrameworkElement fe,
        Window window,
        DependencyProperty overrideProp,
        DependencyProperty targetProp,
        DependencyProperty savedProp)
    {
        // Each metric is handled on its own; only the non-NaN ones override the window, a NaN one
        // puts back any saved value.
        double overrideValue = (double)fe.GetValue(overrideProp);
        if (double.IsNaN(overrideValue))
        {
            // Setting an override back to NaN while visible restores that one metric at once,
            // since the change handler re-applies all overrides.
            RestoreOverride(fe, window, targetProp, savedProp);
            return;
        }

        double current = (double)window.GetValue(targetProp);
        // Stores the window value before the first overwrite; it is cleared once restored.
        if (fe.ReadLocalValue(savedProp) == DependencyProperty.UnsetValue)
        {
            // When the override changes from 0 to 10 while visible, the slot keeps 40, not 0, so
            // hiding still returns the earlier window value.
            fe.SetValue(savedProp, current);
        }
        // If two elements in one window override the same metric, each saves what the window held
        // at its own first apply, so the order in which they hide decides the final value.
        window.SetValue(targetProp, overrideValue);
    }
}
