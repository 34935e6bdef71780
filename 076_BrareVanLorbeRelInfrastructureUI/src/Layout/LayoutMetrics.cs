/*
 * Declares four inherited attached double metrics, each defaulting to 0, with static getters and
 * setters. Because every one is registered with the Inherits option, a value set on a Window, as
 * LayoutMetricsPublisher and LayoutMetricsScope do, flows down to every descendant element that
 * has no value of its own, so overlay content can read the host's layout by binding to the
 * attached property.
 */
using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Layout;

/// <summary>
/// Attached properties published by the app shell's top-level content columns so that
/// overlay windows (flyouts like LiveChat and Feedback) can mirror the host window's layout.
/// </summary>
public static class LayoutMetrics
{
    /// <summary>
    /// Width of the content block; like the other three metrics it is a plain double, so unset
    /// elements read 0, not NaN.
    /// </summary>
    public static readonly DependencyProperty ContentBlockWidthProperty =
        DependencyProperty.RegisterAttached(
            "ContentBlockWidth", typeof(double), typeof(LayoutMetrics),
            new FrameworkPropertyMetadata(
                0.0,
                FrameworkPropertyMetadataOptions.Inherits));

    public static readonly DependencyProperty ContentRightGapProperty =
        DependencyProperty.RegisterAttached(
            "ContentRightGap", typeof(double), typeof(LayoutMetrics),
            new FrameworkPropertyMetadata(
                0.0,
                FrameworkPropertyMetadataOptions.Inherits));

    public static readonly DependencyProperty ContentLeftGapProperty =
        DependencyProperty.RegisterAttached(
            "ContentLeftGap", typeof(double), typeof(LayoutMetrics),
            new FrameworkPropertyMetadata(
                0.0,
                FrameworkPropertyMetadataOptions.Inherits));

    /// <summary>
    /// Written on the window by LayoutMetricsPublisher from the publishing element's width.
    /// </summary>
    public static readonly DependencyProperty NavigationSidebarWidthProperty =
        DependencyProperty.RegisterAttached(
            "NavigationSidebarWidth", typeof(double), typeof(LayoutMetrics),
            new FrameworkPropertyMetadata(
                0.0,
                FrameworkPropertyMetadataOptions.Inherits));

    // --- ContentBlockWidth ---

    public static double GetContentBlockWidth(DependencyObject d) =>
        (double)d.GetValue(ContentBlockWidthProperty);

    /// <summary>
    /// Setting it on an element rather than a window shadows the inherited value for that element's
    /// own subtree.
    /// </summary>
    public static void SetContentBlockWidth(DependencyObject d, double value) =>
        d.SetValue(ContentBlockWidthProperty, value);

    // --- ContentRightGap ---

    public static double GetContentRightGap(DependencyObject d) =>
        (double)d.GetValue(ContentRightGapProperty);

    public static void SetContentRightGap(DependencyObject d, double value) =>
        d.SetValue(ContentRightGapProperty, value);

    // --- ContentLeftGap ---

    public static double GetContentLeftGap(DependencyObject d) =>
        (double)d.GetValue(ContentLeftGapProperty);

    public static void SetContentLeftGap(DependencyObject d, double value) =>
        d.SetValue(ContentLeftGapProperty, value);

    // --- NavigationSidebarWidth ---

    public static double GetNavigationSidebarWidth(DependencyObject d) =>
        (double)d.GetValue(NavigationSidebarWidthProperty);

    public static void SetNavigationSidebarWidth(DependencyObject d, double value) =>
        d.SetValue(NavigationSidebarWidthProperty, value);
}
