/*
 * Clips an element to a rounded rectangle that follows its rendered size. Setting CornerRadius
 * hooks a weak SizeChanged handler and builds the clip at once, and each later size change
 * rebuilds it. Only the TopLeft radius is used, as both the X and Y radius of every corner.
 */
using System.Windows;
using System.Windows.Media;

namespace BrareVan.LorbeRel.Map.Behaviours;

/// <summary>
/// This behaviour clips an element to a rounded rectangle, using the top-left radius of a <see cref="CornerRadius"/>
/// for all corners.
/// </summary>
internal static class RoundedCornerClipBehaviour
{
    public static readonly DependencyProperty CornerRadiusProperty =
        DependencyProperty.RegisterAttached(
            nameof(CornerRadius),
            typeof(CornerRadius),
            typeof(RoundedCornerClipBehaviour),
            new PropertyMetadata(default(CornerRadius), OnCornerRadiusChanged));

    public static CornerRadius GetCornerRadius(DependencyObject obj) => (CornerRadius)obj.GetValue(CornerRadiusProperty);

    public static void SetCornerRadius(DependencyObject obj, CornerRadius value) => obj.SetValue(CornerRadiusProperty, value);

    private static void OnCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement element)
        {
            return;
        }

        // Removing before adding keeps a single SizeChanged subscription across repeated radius
        // changes.
        WeakEventManager<FrameworkElement, SizeChangedEventArgs>.RemoveHandler(element, nameof(FrameworkElement.SizeChanged), OnSizeChanged);
        WeakEventManager<FrameworkElement, SizeChangedEventArgs>.AddHandler(element, nameof(FrameworkElement.SizeChanged), OnSizeChanged);

        UpdateClip(element);
    }

    /// <summary>
    /// The cast relies on this handler being added only to FrameworkElements.
    /// </summary>
    private static void OnSizeChanged(object? sender, SizeChangedEventArgs e) => UpdateClip((FrameworkElement)sender!);

    /// <summary>
    /// An element 200 by 100 with TopLeft 8 gets Rect(0, 0, 200, 100) with radii of 8. A zero or
    /// negative size removes the clip instead.
    /// </summary>
    private static void UpdateClip(FrameworkElement element)
    {
        if (element.ActualWidth <= 0 || element.ActualHeight <= 0)
        {
            element.Clip = null;
            return;
        }

        var radius = GetCornerRadius(element).TopLeft;

        element.Clip = new RectangleGeometry(
            new Rect(0, 0, element.ActualWidth, element.ActualHeight),
            radius,
            radius);
    }
}
