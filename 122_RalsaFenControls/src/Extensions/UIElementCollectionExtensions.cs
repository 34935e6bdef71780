using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace RalsaFen.Controls.Extensions;

public static class UIElementCollectionExtensions
{
    /// <summary>
    /// Adds the elements in order; null adds nothing.
    /// </summary>
    public static void AddRange(this UIElementCollection collection, IEnumerable<UIElement>? elements)
    {
        foreach (var element in elements ?? [])
        {
            collection.Add(element);
        }
    }
}
