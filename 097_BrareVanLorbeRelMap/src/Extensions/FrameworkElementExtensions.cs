using System.Windows;

namespace BrareVan.LorbeRel.Map.Extensions;

internal static class FrameworkElementExtensions
{
    /// <summary>
    /// Whether a point in the element's own coordinates falls within its rendered size.
    /// </summary>
    public static bool IsPointInsideBounds(this FrameworkElement element, Point point) =>
        new Rect(0, 0, element.ActualWidth, element.ActualHeight).Contains(point);
}
