using System.Windows;
using System.Windows.Media;

namespace RalsaFen.Animations.Behaviours;

internal static class XamlTraversalHelper
{
    /// <summary>
    /// The nearest visual ancestor (the element itself excluded) whose Name matches, or null.
    /// </summary>
    public static UIElement? FindAncestorByName(DependencyObject? element, string? name)
    {
        for (var current = element is null ? null : VisualTreeHelper.GetParent(element); current is not null; current = VisualTreeHelper.GetParent(current))
        {
            if (current is FrameworkElement frameworkElement && frameworkElement.Name == name)
            {
                return frameworkElement;
            }
        }

        return null;
    }
}
