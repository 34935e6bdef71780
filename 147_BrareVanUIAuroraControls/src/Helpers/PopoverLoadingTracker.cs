/*
 * Tracks whether any loadable element inside an owner's context menu is loading, and reports the
 * combined flag through a callback. Attach weakly hooks the owner's Loaded and Unloaded events.
 * Once the owner is loaded, it also listens to the menu's Opened event and, if its ItemsSource
 * raises change notifications, to those changes. Each trigger rescans the menu: it drops all
 * tracked elements, walks the logical and visual trees of every item, and hooks the
 * IsLoadingChanged routed event on each ILoadable UIElement it finds. Each such event, and each
 * rescan, recomputes the flag.
 */
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Controls;

namespace BrareVan.UI.Aurora.Controls.Helpers;

/// <summary>
/// Watches every loadable element reachable from an owner's <see cref="ContextMenu"/> — both
/// items fed by <c>ItemsSource</c> and hand-placed ones — and aggregates their loading state
/// across the whole tree. The aggregated result is surfaced through a single callback.
/// </summary>
internal sealed class PopoverLoadingTracker
{
    private readonly FrameworkElement _owner;
    private readonly Action<bool> _onLoadingChanged;
    private readonly RoutedEventHandler _isLoadingHandler;
    /// <summary>
    /// Every element here carries _isLoadingHandler, and Track keeps each element to a single
    /// entry, so UntrackAll can remove every handler before clearing the list.
    /// </summary>
    private readonly List<UIElement> _isLoadingTrackedSources = [];
    private ContextMenu? _menu;
    private INotifyCollectionChanged? _itemsSource;

    public PopoverLoadingTracker(FrameworkElement owner, Action<bool> onLoadingChanged)
    {
        _owner = owner;
        _onLoadingChanged = onLoadingChanged;
        // The delegate is kept in a field so RemoveHandler receives the same instance AddHandler
        // got; a fresh lambda would not match and the handler would stay attached.
        _isLoadingHandler = (_, _) => Evaluate();
    }

    public void Attach()
    {
        WeakEventManager<FrameworkElement, RoutedEventArgs>.AddHandler(_owner, "Loaded", OnLoaded);
        WeakEventManager<FrameworkElement, RoutedEventArgs>.AddHandler(_owner, "Unloaded", OnUnloaded);

        // If the owner is already loaded, its Loaded event has passed, so subscription happens at
        // once.
        if (_owner.IsLoaded)
        {
            Subscribe();
        }
    }

    public void Detach()
    {
        WeakEventManager<FrameworkElement, RoutedEventArgs>.RemoveHandler(_owner, "Loaded", OnLoaded);
        WeakEventManager<FrameworkElement, RoutedEventArgs>.RemoveHandler(_owner, "Unloaded", OnUnloaded);
        Unsubscribe();
        // Once tracking stops, the consumer is told nothing is loading, so it is not left in a
        // loading state.
        _onLoadingChanged(false);
    }

    private void OnLoaded(object? sender, RoutedEventArgs e) => Subscribe();

    private void OnUnloaded(object? sender, RoutedEventArgs e) => Unsubscribe();

    private void Subscribe()
    {
        // Loaded can fire more than once, so earlier subscriptions are cleared first to avoid
        // registering handlers twice.
        Unsubscribe();
        // The menu is read only here, so a ContextMenu assigned later is only picked up on the
        // next Loaded.
        _menu = _owner.ContextMenu;

        if (_menu is null)
        {
            return;
        }

        WeakEventManager<ContextMenu, RoutedEventArgs>.AddHandler(_menu, "Opened", OnMenuOpened);

        if (_menu.ItemsSource is INotifyCollectionChanged source)
        {
            _itemsSource = source;
            CollectionChangedEventManager.AddHandler(source, OnCollectionChanged);
        }

        ScanItems();
    }

    private void Unsubscribe()
    {
        UntrackAll();

        if (_menu is not null)
        {
            WeakEventManager<ContextMenu, RoutedEventArgs>.RemoveHandler(_menu, "Opened", OnMenuOpened);
            _menu = null;
        }

        if (_itemsSource is not null)
        {
            CollectionChangedEventManager.RemoveHandler(_itemsSource, OnCollectionChanged);
            _itemsSource = null;
        }
    }

    private void OnMenuOpened(object? sender, RoutedEventArgs e) => ScanItems();

    private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) => ScanItems();

    private void ScanItems()
    {
        UntrackAll();

        if (_menu is null)
        {
            return;
        }

        // Items holds both ItemsSource entries and hand-placed items; entries that are not
        // DependencyObjects are skipped.
        foreach (object item in _menu.Items)
        {
            if (item is DependencyObject dependency)
            {
                FindAndTrack(dependency);
            }
        }

        Evaluate();
    }

    private void FindAndTrack(DependencyObject root)
    {
        // The element must be a UIElement as well as ILoadable, because the routed-event handler
        // is attached through UIElement.AddHandler.
        if (root is ILoadable loadable && loadable as UIElement is { } element)
        {
            Track(element);
        }

        foreach (object child in LogicalTreeHelper.GetChildren(root))
        {
            if (child is DependencyObject dependency)
            {
                FindAndTrack(dependency);
            }
        }

        // VisualTreeHelper works only on Visual or Visual3D, so other logical children stop here.
        if (root is not System.Windows.Media.Visual and not System.Windows.Media.Media3D.Visual3D)
        {
            return;
        }

        {
            int count = System.Windows.Media.VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; i++)
            {
                System.Windows.DependencyObject descendant = System.Windows.Media.VisualTreeHelper.GetChild(root, i);

                // The logical and visual trees overlap, so descendants that are already tracked
                // are not walked again. Track's own duplicate check covers any other element
                // reached twice.
                if (!_isLoadingTrackedSources.Contains<DependencyObject>(descendant))
                {
                    FindAndTrack(descendant);
                }
            }
        }
    }

    private void Track(UIElement element)
    {
        if (_isLoadingTrackedSources.Contains(element))
        {
            return;
        }

        element.AddHandler(Loadable.IsLoadingChangedEvent, _isLoadingHandler);
        _isLoadingTrackedSources.Add(element);
    }

    private void UntrackAll()
    {
        foreach (UIElement element in _isLoadingTrackedSources)
        {
            element.RemoveHandler(Loadable.IsLoadingChangedEvent, _isLoadingHandler);
        }

        _isLoadingTrackedSources.Clear();
    }

    /// <summary>
    /// With no tracked elements, Any returns false and the callback receives false.
    /// </summary>
    private void Evaluate() => _onLoadingChanged(_isLoadingTrackedSources.OfType<ILoadable>().Any(static l => l.IsLoading));
}
