namespace BrareVan.UI.Aurora.Controls.Extensions;

/// <summary>
/// Caps corner radii at half of the element's smaller side, where the attached IsCornerRadiusCapped is on.
/// </summary>
public static class CornerRadiusExtensions
{
    public static readonly DependencyProperty IsCornerRadiusCappedProperty = DependencyProperty.RegisterAttached(
        "IsCornerRadiusCapped", typeof(bool), typeof(CornerRadiusExtensions), new PropertyMetadata(false));

    public static bool GetIsCornerRadiusCapped(this DependencyObject d) => (bool)d.GetValue(IsCornerRadiusCappedProperty);

    public static void SetIsCornerRadiusCapped(DependencyObject d, bool value) => d.SetValue(IsCornerRadiusCappedProperty, value);

    public static bool IsCornerRadiusWithinRange(this DependencyObject d, CornerRadius radius)
        => radius.Equals(d.CapCornerRadius(radius));

    public static CornerRadius CapCornerRadius(this DependencyObject d, CornerRadius radius)
    {
        if (d is not FrameworkElement element)
        {
            return radius;
        }

        var max = Math.Min(element.ActualWidth, element.ActualHeight) / 2;
        return new CornerRadius(Math.Min(radius.TopLeft, max), Math.Min(radius.TopRight, max),
            Math.Min(radius.BottomRight, max), Math.Min(radius.BottomLeft, max));
    }
}
