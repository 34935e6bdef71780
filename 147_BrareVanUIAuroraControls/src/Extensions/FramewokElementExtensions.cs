/*
 * Tests whether a point in an element's own coordinates lies within its rendered bounds, with the
 * edges counted as inside.
 */
using System.Windows;

namespace BrareVan.UI.Aurora.Controls.Extensions;

internal static class FramewokElementExtensions
{
    public static bool IsPointInsideElementScope(this FrameworkElement element, Point pos) =>
        pos.X >= 0 && pos.X <= element.ActualWidth && pos.Y >= 0 && pos.Y <= element.ActualHeight;
}
