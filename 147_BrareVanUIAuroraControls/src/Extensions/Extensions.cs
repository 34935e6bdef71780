using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace BrareVan.UI.Aurora.Controls.Extensions;

public static class DependencyObjectExtensions
{
    /// <summary>
    /// Finds a Child of a given item in the visual tree.
    /// </summary>
    /// <param name="parent">A direct parent of the queried item.</param>
    /// <typeparam name="T">The type of the queried item.</typeparam>
    /// <param name="childName">x:Name or Name of child. </param>
    /// <returns>The first child item that matches the submitted type parameter.
    /// If not matching item can be found,
    /// a null reference is being returned.</returns>
    public static T? FindChild<T>(this DependencyObject? parent, string? childName = null)
       where T : DependencyObject
    {
        if (parent == null)
        {
            return null;
        }

        T? foundChild = null;

        int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
        for (int i = 0; i < childrenCount; i++)
        {
            DependencyObject childItem = VisualTreeHelper.GetChild(parent, i);

            // Recurses only into children that are not T, so a T nested inside another T is never
            // reached.
            if (childItem is not T)
            {
                // If the child is not of the request child type child
                foundChild = FindChild<T>(childItem, childName);
                if (foundChild != null)
                {
                    break;
                }
            }
            else if (!string.IsNullOrEmpty(childName))
            {
                if (childItem is FrameworkElement frameworkElement && frameworkElement.Name == childName)
                {
                    foundChild = (T)childItem;
                    break;
                }
            }
            else
            {
                foundChild = (T)childItem;
                break;
            }
        }

        return foundChild;
    }

    public static IEnumerable<T> FindChildren<T>(this DependencyObject? depObj) where T : DependencyObject
    {
        if (depObj == null)
        {
            yield break;
        }

        // Depth-first, parent before descendants; the result is lazy and walks the live tree on
        // enumeration.
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
        {
            DependencyObject? ithChild = VisualTreeHelper.GetChild(depObj, i);
            if (ithChild == null)
            {
                continue;
            }

            if (ithChild is T t)
            {
                yield return t;
            }

            foreach (T childOfChild in ithChild.FindChildren<T>())
            {
                yield return childOfChild;
            }
        }
    }

    /// <summary>
    /// Gets child of a particular type.
    /// </summary>
    /// <param name="depObj">Dependency object.</param>
    /// <typeparam name="T">Type of the element to find.</typeparam>
    /// <returns>Found element.</returns>
    public static T? GetChildOfType<T>(this DependencyObject? depObj) where T : DependencyObject
    {
        if (depObj == null)
        {
            return null;
        }

        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
        {
            DependencyObject child = VisualTreeHelper.GetChild(depObj, i);

            // Depth-first: a child's subtree is searched fully before its next sibling.
            T? result = child as T;
            result ??= child.GetChildOfType<T>();

            if (result != null)
            {
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Finds a Parent of a given item which is part of the visual tree.
    /// </summary>
    /// <param name="child">This is an element which is a children of parent element.</param>
    /// <typeparam name="T">The type of the queried item.</typeparam>
    /// <returns>The first parent item that matches the submitted type parameter.
    /// If not matching item can be found,
    /// a null reference is being returned.</returns>
    public static T? FindParent<T>(this DependencyObject child) where T : DependencyObject
    {
        // Starts from the parent, so the element itself is never returned even when it is a T.
        DependencyObject? parentObject = child;

        do
        {
            parentObject = VisualTreeHelper.GetParent(parentObject);

            if (parentObject is T parent)
            {
                return parent;
            }
        }
        while (parentObject != null);

        return default;
    }

    public static bool IsParentOf(this Visual ancestor, Visual visual)
    {
        // True also when both are the same visual; walks to the root when they are unrelated.
        while (visual != null && visual != ancestor)
        {
            visual = VisualTreeHelper.GetParent(visual) as Visual;
        }

        return visual == ancestor;
    }

    /// <summary>
    /// Finds the first ancestor of the given type starting from the given element up to the boundary. It walks the
    /// visual tree and returns the first ancestor that can be cast to T. If no instance of T is found, null is
    /// returned.
    /// </summary>
    /// <param name="element">Node from which the search should start.</param>
    /// <param name="boundary">The limit of how far the search should go</param>
    /// <typeparam name="T">The type of ancestor to look for</typeparam>
    /// <returns>The first instance of T among the ancestors</returns>
    public static T? FindAncestor<T>(this DependencyObject element, DependencyObject boundary)
        where T : DependencyObject
    {
        // Includes the element itself; the boundary is excluded, and a boundary not among the
        // ancestors means the walk runs to the root.
        for (DependencyObject? current = element;
             current != null && current != boundary;
             current = VisualTreeHelper.GetParent(current))
        {
            if (current is T typedAncestor)
            {
                return typedAncestor;
            }
        }

        return default;
    }
}

internal static class EnumExtentions
{
    public static T? GetAttribute<T>(this System.Enum value) where T : System.Attribute
    {
        // First throws when the value has no named member, such as a combined flags value or an
        // undefined number.
        return value.GetType()
            .GetMember(value.ToString())
            .First()
            .GetCustomAttributes(false)
            .OfType<T>()
            .FirstOrDefault();
    }
}
