/*
 * Lets a focusable element expose its Heading through the Prefix property, but only when keyboard
 * focus arrives from outside the element's enclosing GroupItem. Setting a non-null Heading
 * subscribes the element to its own focus events. On gaining focus, the handler compares the
 * nearest GroupItem ancestors of the new and old focus and writes either the formatted heading or
 * empty text. Losing focus always clears Prefix again, so the heading shows up only on entry into
 * a group.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DependencyObject = System.Windows.DependencyObject;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Behaviors;

internal static class GroupEntryAnnouncementBehavior
{
    public static readonly DependencyProperty HeadingProperty = DependencyProperty.RegisterAttached(
        "Heading",
        typeof(string),
        typeof(GroupEntryAnnouncementBehavior),
        new PropertyMetadata(null, OnHeadingChanged));

    /// <summary>
    /// Prefix defaults to empty text and is meant to be written by the focus handlers here, not set
    /// by hand.
    /// </summary>
    public static readonly DependencyProperty PrefixProperty = DependencyProperty.RegisterAttached(
        "Prefix",
        typeof(string),
        typeof(GroupEntryAnnouncementBehavior),
        new PropertyMetadata(string.Empty));

    public static void SetHeading(DependencyObject element, string value)
    {
        element.SetValue(HeadingProperty, value);
    }

    public static string GetHeading(DependencyObject element)
    {
        return (string)element.GetValue(HeadingProperty);
    }

    public static void SetPrefix(DependencyObject element, string value)
    {
        element.SetValue(PrefixProperty, value);
    }

    public static string GetPrefix(DependencyObject element)
    {
        return (string)element.GetValue(PrefixProperty);
    }

    private static void OnHeadingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement element)
        {
            return;
        }

        // Unsubscribing first prevents handlers from doubling when Heading changes repeatedly. A
        // null heading leaves the element with no handlers.
        element.GotKeyboardFocus -= OnGotKeyboardFocus;
        element.LostKeyboardFocus -= OnLostKeyboardFocus;
        if (e.NewValue is string)
        {
            element.GotKeyboardFocus += OnGotKeyboardFocus;
            element.LostKeyboardFocus += OnLostKeyboardFocus;
        }
    }

    private static void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        if (sender is DependencyObject dependencyObject)
        {
            SetPrefix(dependencyObject, string.Empty);
        }
    }

    private static void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        if (sender is not FrameworkElement element)
        {
            return;
        }

        var newGroup = FindGroup(element);
        // If focus comes from outside any element, or neither side is inside a group, oldGroup is
        // null. Two nulls count as the same group and give empty text, while a null old group with
        // a real new group shows the heading.
        var oldGroup = e.OldFocus is DependencyObject oldElement ? FindGroup(oldElement) : null;
        SetPrefix(element, ReferenceEquals(newGroup, oldGroup) ? string.Empty : Compose(GetHeading(element)));
    }

    /// <summary>
    /// A blank heading gives empty text. Otherwise "Threats" becomes "Threats. " and "Done."
    /// becomes "Done. ", so no doubled period appears.
    /// </summary>
    private static string Compose(string heading)
    {
        if (string.IsNullOrWhiteSpace(heading))
        {
            return string.Empty;
        }

        return heading.EndsWith('.') ? heading + " " : heading + ". ";
    }

    /// <summary>
    /// Returns the nearest GroupItem, which may be the element itself, or null if no ancestor is
    /// one.
    /// </summary>
    private static GroupItem FindGroup(DependencyObject element)
    {
        for (DependencyObject current = element; current is not null; current = GetParent(current))
        {
            if (current is GroupItem group)
            {
                return group;
            }
        }

        return null;
    }

    /// <summary>
    /// VisualTreeHelper.GetParent throws for objects that are not visuals, so content elements
    /// climb the logical tree instead.
    /// </summary>
    private static DependencyObject GetParent(DependencyObject element)
    {
        return element is System.Windows.Media.Visual or System.Windows.Media.Media3D.Visual3D
            ? System.Windows.Media.VisualTreeHelper.GetParent(element)
            : LogicalTreeHelper.GetParent(element);
    }
}
