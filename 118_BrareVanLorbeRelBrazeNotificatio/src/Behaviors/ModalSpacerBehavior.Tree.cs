using System.Windows;
using System.Windows.Media;

namespace BrareVan.LorbeRel.BrazeNotifications.Behaviors;

public static partial class ModalSpacerBehavior
{
    /// <summary>
    /// The nearest visual parent of the given type, or null when there is none.
    /// </summary>
    private static T? FindAncestor<T>(DependencyObject element)
        where T : DependencyObject
    {
        for (var parent = VisualTreeHelper.GetParent(element); parent is not null; parent = VisualTreeHelper.GetParent(parent))
        {
            if (parent is T match)
            {
                return match;
            }
        }

        return null;
    }
}
