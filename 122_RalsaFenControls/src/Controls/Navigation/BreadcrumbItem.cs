/*
 * A button for one breadcrumb that holds a Title and a list of child BreadcrumbItems. Both are
 * dependency properties with null defaults, and the default style key metadata is overridden for
 * this type.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using RalsaFen.Controls.Controls.Buttons;

namespace RalsaFen.Controls.Controls.Navigation;

internal sealed class BreadcrumbItem : Button
{
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(BreadcrumbItem), new PropertyMetadata(null));
    /// <summary>
    /// The default is null, so Children is null until a list is assigned. No list instance is
    /// created per item.
    /// </summary>
    public static readonly DependencyProperty ChildrenProperty = DependencyProperty.Register(nameof(Children), typeof(List<BreadcrumbItem>), typeof(BreadcrumbItem), new PropertyMetadata(null));

    static BreadcrumbItem()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(BreadcrumbItem), new FrameworkPropertyMetadata(null));
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    /// <summary>
    /// Implicitly assumes that all crumb children breadcrumbs are of type <see cref="BreadcrumbItem"/>.
    /// </summary>
    public List<BreadcrumbItem> Children
    {
        // Returns the stored list itself. Callers see null when nothing was set, and any other
        // item type in a list would fail this cast.
        get => (List<BreadcrumbItem>)GetValue(ChildrenProperty);
        set => SetValue(ChildrenProperty, value);
    }
}
