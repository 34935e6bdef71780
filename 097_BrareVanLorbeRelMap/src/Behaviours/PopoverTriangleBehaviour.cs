/*
 * Places a triangle element under a popover that PopoverTargetBehaviour positions, so that it
 * points down at the same target container. Setting TargetPopup builds the triangle's points from
 * its width and height and hooks IsVisibleChanged and a weak Unloaded handler. While the triangle
 * is visible, it is repositioned on every CompositionTarget.Rendering frame. Positioning reads
 * ItemsHost, TargetItem and VerticalGap from the popup, so both elements share one anchor point. A
 * weak table keyed by triangle holds the popup and rendering handler of the active subscription.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BrareVan.LorbeRel.Map.Behaviours;

/// <summary>
/// A behaviour that builds a triangle's geometry from its width and height and repositions it based on the popover's target position.
/// </summary>
internal static class PopoverTriangleBehaviour
{
    /// <summary>
    /// One subscription per triangle. Its handler captures the popup, so a new TargetPopup must
    /// drop the old entry first.
    /// </summary>
    private static readonly ConditionalWeakTable<FrameworkElement, Subscription> _subscriptions = [];

    public static readonly DependencyProperty TargetPopupProperty =
        DependencyProperty.RegisterAttached(
            "TargetPopup",
            typeof(FrameworkElement),
            typeof(PopoverTriangleBehaviour),
            new PropertyMetadata(null, OnTargetPopupChanged));

    /// <summary>
    /// Computed output points; set to null when TargetPopup is cleared.
    /// </summary>
    public static readonly DependencyProperty TrianglePointsProperty =
        DependencyProperty.RegisterAttached(
            "TrianglePoints",
            typeof(PointCollection),
            typeof(PopoverTriangleBehaviour),
            new PropertyMetadata(null));

    /// <summary>
    /// Width and height go into the points only when TargetPopup changes, so they must be set
    /// before it. Reposition reads the width again each frame to centre the triangle.
    /// </summary>
    public static readonly DependencyProperty TriangleWidthProperty =
        DependencyProperty.RegisterAttached(
            "TriangleWidth",
            typeof(double),
            typeof(PopoverTriangleBehaviour),
            new PropertyMetadata(22d));

    public static readonly DependencyProperty TriangleHeightProperty =
        DependencyProperty.RegisterAttached(
            "TriangleHeight",
            typeof(double),
            typeof(PopoverTriangleBehaviour),
            new PropertyMetadata(11d));

    public static FrameworkElement? GetTargetPopup(DependencyObject obj) => (FrameworkElement?)obj.GetValue(TargetPopupProperty);

    public static void SetTargetPopup(DependencyObject obj, FrameworkElement? value) => obj.SetValue(TargetPopupProperty, value);

    public static PointCollection? GetTrianglePoints(DependencyObject obj) => (PointCollection?)obj.GetValue(TrianglePointsProperty);

    public static void SetTrianglePoints(DependencyObject obj, PointCollection? value) => obj.SetValue(TrianglePointsProperty, value);

    public static double GetTriangleWidth(DependencyObject obj) => (double)obj.GetValue(TriangleWidthProperty);

    public static void SetTriangleWidth(DependencyObject obj, double value) => obj.SetValue(TriangleWidthProperty, value);

    public static double GetTriangleHeight(DependencyObject obj) => (double)obj.GetValue(TriangleHeightProperty);

    public static void SetTriangleHeight(DependencyObject obj, double value) => obj.SetValue(TriangleHeightProperty, value);

    private static void OnTargetPopupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement triangle)
        {
            return;
        }

        // Clean up previous subscription
        UnsubscribeRendering(triangle);
        // These removals run every time, so a repeated or cleared TargetPopup leaves no stale
        // handlers.
        triangle.IsVisibleChanged -= OnTriangleIsVisibleChanged;
        WeakEventManager<FrameworkElement, EventArgs>.RemoveHandler(triangle, nameof(FrameworkElement.Unloaded), OnTriangleUnloaded);

        if (e.NewValue is not FrameworkElement popup)
        {
            SetTrianglePoints(triangle, null);
            return;
        }

        // Set triangle points
        var triangleWidth = GetTriangleWidth(triangle);
        var triangleHeight = GetTriangleHeight(triangle);
        // With the defaults of 22 by 11 this gives (0,0), (11,11) and (22,0): a flat top edge and
        // an apex pointing down at the centre.
        var points = new PointCollection
        {
            new Point(0, 0),
            new Point(triangleWidth / 2, triangleHeight),
            new Point(triangleWidth, 0)
        };
        SetTrianglePoints(triangle, points);

        triangle.IsVisibleChanged += OnTriangleIsVisibleChanged;

        WeakEventManager<FrameworkElement, EventArgs>.AddHandler(triangle, nameof(FrameworkElement.Unloaded), OnTriangleUnloaded);

        if (!triangle.IsVisible)
        {
            return;
        }

        // Subscribing here also positions the triangle at once.
        EnsureRenderingSubscribed(triangle, popup);
    }

    private static void OnTriangleIsVisibleChanged(object? sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is not FrameworkElement triangle)
        {
            return;
        }

        if ((bool)e.NewValue)
        {
            FrameworkElement? popup = GetTargetPopup(triangle);
            if (popup is not null)
            {
                EnsureRenderingSubscribed(triangle, popup);
            }
        }
        else
        {
            UnsubscribeRendering(triangle);
        }
    }

    /// <summary>
    /// Only the rendering subscription is dropped; the visibility and unload handlers stay, so a
    /// later visibility change can subscribe again.
    /// </summary>
    private static void OnTriangleUnloaded(object? sender, EventArgs e)
    {
        if (sender is FrameworkElement triangle)
        {
            UnsubscribeRendering(triangle);
        }
    }

    private static void EnsureRenderingSubscribed(FrameworkElement triangle, FrameworkElement popup)
    {
        if (_subscriptions.TryGetValue(triangle, out _))
        {
            return;
        }

        EventHandler handler = (_, _) => Reposition(triangle, popup);
        CompositionTarget.Rendering += handler;
        _subscriptions.Add(triangle, new Subscription(popup, handler));
        Reposition(triangle, popup);
    }

    private static void UnsubscribeRendering(FrameworkElement triangle)
    {
        if (!_subscriptions.TryGetValue(triangle, out Subscription? subscription))
        {
            return;
        }

        CompositionTarget.Rendering -= subscription.RenderingHandler;
        _ = _subscriptions.Remove(triangle);
    }

    /// <summary>
    /// Uses the popover's anchor: centred on the container's top-left point, with its top at the
    /// popover's bottom edge, raised by the popup's bottom border thickness so the triangle covers
    /// that border. With origin (200, 300), gap 8, width 22 and a border of 1, Left is 189 and Top
    /// is 291, so the apex lands at (200, 302).
    /// </summary>
    private static void Reposition(FrameworkElement triangle, FrameworkElement popup)
    {
        ItemsControl? itemsHost = PopoverTargetBehaviour.GetItemsHost(popup);
        if (itemsHost is null)
        {
            return;
        }

        object? targetItem = PopoverTargetBehaviour.GetTargetItem(popup);
        if (targetItem is null)
        {
            return;
        }

        if (itemsHost.ItemContainerGenerator.ContainerFromItem(targetItem) is not UIElement targetContainer)
        {
            return;
        }

        if (popup.Parent is not Canvas canvas)
        {
            return;
        }

        // Exceptions from the transform are swallowed, keeping the last position.
        try
        {
            Point origin = targetContainer.TransformToVisual(canvas).Transform(new Point(0, 0));
            double verticalGap = PopoverTargetBehaviour.GetVerticalGap(popup);

            // Only the inner-border control type adds a border thickness; any other popup uses 0.
            var borderThickness = popup is UI.Aurora.Controls.Controls.Layout.InnerBorder innerBorder ? innerBorder.BorderThickness.Bottom : 0;

            Canvas.SetLeft(triangle, origin.X - GetTriangleWidth(triangle) / 2);
            Canvas.SetTop(triangle, origin.Y - verticalGap - borderThickness);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Keeps the rendering delegate, so UnsubscribeRendering can remove the exact instance that was
    /// added.
    /// </summary>
    private sealed record Subscription(FrameworkElement Popup, EventHandler RenderingHandler);
}
