/*
 * Lets any Grid build its children from a bound collection. Setting ItemsSource or ItemTemplate
 * clears the children and creates one element per item. When the source raises collection-change
 * notifications, a handler stored on the grid rebuilds the children on every change, and that
 * handler is detached when the source is replaced. Each element comes from the template with its
 * DataContext set to the item, or is the item itself when it is already a UIElement.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Shell.Dashboard.Controls;

internal class BindableGrid : Grid
{
    public static readonly DependencyProperty ItemsSourceProperty =
        DependencyProperty.RegisterAttached(
            "ItemsSource",
            typeof(IEnumerable),
            typeof(BindableGrid),
            new PropertyMetadata(null, OnItemsSourceChanged));

    public static readonly DependencyProperty ItemTemplateProperty =
        DependencyProperty.RegisterAttached(
            "ItemTemplate",
            typeof(DataTemplate),
            typeof(BindableGrid),
            new PropertyMetadata(null, OnItemTemplateChanged));

    /// <summary>
    /// Remembers, per grid, the handler subscribed to the current collection so it can be detached
    /// later; the local function yields a new delegate on each call, so it could not simply be
    /// recreated for removal.
    /// </summary>
    private static readonly DependencyProperty CollectionChangedHandlerProperty =
        DependencyProperty.RegisterAttached(
            "CollectionChangedHandler",
            typeof(NotifyCollectionChangedEventHandler),
            typeof(BindableGrid),
            new PropertyMetadata(null));

    public static void SetItemsSource(DependencyObject element, IEnumerable value)
    {
        element.SetValue(ItemsSourceProperty, value);
    }

    public static IEnumerable GetItemsSource(DependencyObject element)
    {
        return (IEnumerable)element.GetValue(ItemsSourceProperty);
    }

    public static void SetItemTemplate(DependencyObject element, DataTemplate value)
    {
        element.SetValue(ItemTemplateProperty, value);
    }

    public static DataTemplate GetItemTemplate(DependencyObject element)
    {
        return (DataTemplate)element.GetValue(ItemTemplateProperty);
    }

    private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not Grid grid)
        {
            return;
        }

        // Detaching the old handler first keeps a replaced collection from still rebuilding this
        // grid.
        if (e.OldValue is INotifyCollectionChanged oldCollection)
        {
            var oldHandler = (NotifyCollectionChangedEventHandler?)grid.GetValue(CollectionChangedHandlerProperty);
            if (oldHandler != null)
            {
                oldCollection.CollectionChanged -= oldHandler;
            }

            grid.ClearValue(CollectionChangedHandlerProperty);
        }

        // Rebuild runs even when the new value is null, which leaves the grid empty.
        RebuildChildren(grid);

        if (e.NewValue is not INotifyCollectionChanged newCollection)
        {
            return;
        }

        // Any change, whether add, remove, move or reset, triggers a full rebuild rather than an
        // incremental update.
        void Handler(object? _, NotifyCollectionChangedEventArgs __)
        {
            RebuildChildren(grid);
        }

        grid.SetValue(CollectionChangedHandlerProperty, (NotifyCollectionChangedEventHandler)Handler);
        newCollection.CollectionChanged += Handler;
    }

    private static void OnItemTemplateChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        if (dependencyObject is Grid grid)
        {
            RebuildChildren(grid);
        }
    }

    private static void RebuildChildren(Grid grid)
    {
        // Clearing first means a rebuild never keeps elements from earlier items.
        grid.Children.Clear();

        IEnumerable? items = GetItemsSource(grid);

        if (items == null)
        {
            return;
        }

        DataTemplate? itemTemplate = GetItemTemplate(grid);

        foreach (object item in items)
        {
            UIElement element = CreateElement(item, itemTemplate);
            grid.Children.Add(element);
        }
    }

    private static UIElement CreateElement(object item, DataTemplate? template)
    {
        // LoadContent makes a fresh element on each call, so each item gets its own copy of the
        // template.
        if (template?.LoadContent() is FrameworkElement element)
        {
            element.DataContext = item;
            return element;
        }

        if (item is UIElement uiElement)
        {
            return uiElement;
        }

        // Items that are neither templated nor UIElements show an error text built from the item's
        // ToString.
        return new TextBlock { Text = $"Error initializing '{item}'" };
    }
}
