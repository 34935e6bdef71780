/*
 * Lets an element inside a Canvas place itself above the container of a target item in an
 * ItemsControl and close itself on outside clicks, all through attached properties. Setting
 * TargetItem hooks IsVisibleChanged and a weak Unloaded handler. While the element is visible, a
 * per-element handler on CompositionTarget.Rendering calls Reposition every frame. IsOpen drives
 * Visibility, and once the element is loaded in a window it adds a PreviewMouseDown handler there
 * that clears IsOpen when a press lands outside the element. Weak tables keyed by element hold
 * each handler and its window, so every subscription is added once and removed from the same
 * window.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BrareVan.LorbeRel.Map.Extensions;

namespace BrareVan.LorbeRel.Map.Behaviours;

/// <summary>
/// This behaviour allows for the element itself to decide its own positioning and visibility relative to an item of an
/// <see cref="ItemsControl"/>, inside a parent <see cref="Canvas"/>.
/// </summary>
internal class PopoverTargetBehaviour
{
    /// <summary>
    /// Rendering handler per element, so a second subscribe is skipped and unsubscribe can remove
    /// the exact delegate. The static Rendering event keeps the lambda, and through it the element,
    /// alive until the handler is removed.
    /// </summary>
    private static readonly ConditionalWeakTable<FrameworkElement, EventHandler> _renderingHandlers = [];
    /// <summary>
    /// Outside-click handler per element, present only while it is attached to a window.
    /// </summary>
    private static readonly ConditionalWeakTable<FrameworkElement, MouseButtonEventHandler> _outsideClickHandlers = [];
    /// <summary>
    /// The window each outside-click handler was added to, so it can be removed after the element leaves it.
    /// </summary>
    private static readonly ConditionalWeakTable<FrameworkElement, Window> _outsideClickWindows = [];

    /// <summary>
    /// The data item whose generated container the element follows; each change wires up visibility
    /// and unload handling.
    /// </summary>
    public static readonly DependencyProperty TargetItemProperty =
        DependencyProperty.RegisterAttached(
            "TargetItem",
            typeof(object),
            typeof(PopoverTargetBehaviour),
            new PropertyMetadata(null, OnTargetItemChanged));

    /// <summary>
    /// ItemsControl whose ItemContainerGenerator maps TargetItem to its container. It has no change
    /// callback, so a new host takes effect on the next Reposition.
    /// </summary>
    public static readonly DependencyProperty ItemsHostProperty =
        DependencyProperty.RegisterAttached(
            "ItemsHost",
            typeof(ItemsControl),
            typeof(PopoverTargetBehaviour),
            new PropertyMetadata(null));

    /// <summary>
    /// Distance between the element's bottom edge and the top of the target container, 8 by
    /// default.
    /// </summary>
    public static readonly DependencyProperty VerticalGapProperty =
        DependencyProperty.RegisterAttached(
            "VerticalGap",
            typeof(double),
            typeof(PopoverTargetBehaviour),
            new PropertyMetadata(8.0));

    /// <summary>
    /// Open state; it binds two-way by default, so a dismiss by outside click writes false back to
    /// a bound source.
    /// </summary>
    public static readonly DependencyProperty IsOpenProperty =
        DependencyProperty.RegisterAttached(
            "IsOpen",
            typeof(bool),
            typeof(PopoverTargetBehaviour),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

    public static object? GetTargetItem(DependencyObject obj) => obj.GetValue(TargetItemProperty);

    public static void SetTargetItem(DependencyObject obj, object? value) => obj.SetValue(TargetItemProperty, value);

    public static ItemsControl? GetItemsHost(DependencyObject obj) => (ItemsControl?)obj.GetValue(ItemsHostProperty);

    public static void SetItemsHost(DependencyObject obj, ItemsControl? value) => obj.SetValue(ItemsHostProperty, value);

    public static double GetVerticalGap(DependencyObject obj) => (double)obj.GetValue(VerticalGapProperty);

    public static void SetVerticalGap(DependencyObject obj, double value) => obj.SetValue(VerticalGapProperty, value);

    public static bool GetIsOpen(DependencyObject obj) => (bool)obj.GetValue(IsOpenProperty);

    public static void SetIsOpen(DependencyObject obj, bool value) => obj.SetValue(IsOpenProperty, value);

    private static void OnTargetItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement element)
        {
            return;
        }

        // Removing before adding keeps a single subscription when TargetItem changes more than
        // once.
        element.IsVisibleChanged -= OnElementIsVisibleChanged;
        element.IsVisibleChanged += OnElementIsVisibleChanged;

        WeakEventManager<FrameworkElement, EventArgs>.RemoveHandler(element, nameof(FrameworkElement.Unloaded), OnElementUnloaded);
        WeakEventManager<FrameworkElement, EventArgs>.AddHandler(element, nameof(FrameworkElement.Unloaded), OnElementUnloaded);

        // A hidden element waits for IsVisibleChanged before per-frame positioning starts.
        if (!element.IsVisible)
        {
            return;
        }

        EnsureRenderingSubscribed(element);
        Reposition(element);
    }

    private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement element)
        {
            return;
        }

        var isOpen = (bool)e.NewValue;
        // Collapsing a visible element makes IsVisible false, and OnElementIsVisibleChanged then
        // stops the rendering subscription.
        element.Visibility = isOpen ? Visibility.Visible : Visibility.Collapsed;

        // Handle outside-click dismiss
        if (isOpen)
        {
            // Window.GetWindow needs the element to be in a window, so an element that is not yet
            // loaded defers the attach to its Loaded event.
            if (element.IsLoaded)
            {
                AttachOutsideClickHandler(element);
            }
            else
            {
                WeakEventManager<FrameworkElement, EventArgs>.RemoveHandler(element, nameof(FrameworkElement.Loaded), OnElementLoadedAttachOutsideClick);
                WeakEventManager<FrameworkElement, EventArgs>.AddHandler(element, nameof(FrameworkElement.Loaded), OnElementLoadedAttachOutsideClick);
            }
        }
        else
        {
            DetachOutsideClickHandler(element);
        }
    }

    /// <summary>
    /// One-shot Loaded handler: it removes itself and attaches only if IsOpen is still true,
    /// because the popover may have closed before loading finished.
    /// </summary>
    private static void OnElementLoadedAttachOutsideClick(object? sender, EventArgs e)
    {
        if (sender is not FrameworkElement element)
        {
            return;
        }

        WeakEventManager<FrameworkElement, EventArgs>.RemoveHandler(element, nameof(FrameworkElement.Loaded), OnElementLoadedAttachOutsideClick);

        if (GetIsOpen(element))
        {
            AttachOutsideClickHandler(element);
        }
    }

    private static void OnElementIsVisibleChanged(object? sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is not FrameworkElement element)
        {
            return;
        }

        if ((bool)e.NewValue)
        {
            EnsureRenderingSubscribed(element);
            Reposition(element);
        }
        else
        {
            UnsubscribeRendering(element);
        }
    }

    /// <summary>
    /// Leaving the tree stops per-frame positioning and removes the click handler from the window
    /// it was added to.
    /// </summary>
    private static void OnElementUnloaded(object? sender, EventArgs e)
    {
        if (sender is not FrameworkElement element)
        {
            return;
        }

        UnsubscribeRendering(element);
        DetachOutsideClickHandler(element);

        // An open popover attaches again when it is loaded back into a window.
        if (GetIsOpen(element))
        {
            WeakEventManager<FrameworkElement, EventArgs>.RemoveHandler(element, nameof(FrameworkElement.Loaded), OnElementLoadedAttachOutsideClick);
            WeakEventManager<FrameworkElement, EventArgs>.AddHandler(element, nameof(FrameworkElement.Loaded), OnElementLoadedAttachOutsideClick);
        }
    }

    /// <summary>
    /// Does not reposition by itself; callers call Reposition right after subscribing.
    /// </summary>
    private static void EnsureRenderingSubscribed(FrameworkElement element)
    {
        if (_renderingHandlers.TryGetValue(element, out _))
        {
            return;
        }

        EventHandler handler = (_, _) => Reposition(element);
        _renderingHandlers.Add(element, handler);
        CompositionTarget.Rendering += handler;
    }

    private static void UnsubscribeRendering(FrameworkElement element)
    {
        if (_renderingHandlers.TryGetValue(element, out EventHandler? handler))
        {
            CompositionTarget.Rendering -= handler;
            _ = _renderingHandlers.Remove(element);
        }
    }

    /// <summary>
    /// Does nothing without a window or when a handler already exists. handledEventsToo lets
    /// presses that other controls mark as handled still close the popover.
    /// </summary>
    private static void AttachOutsideClickHandler(FrameworkElement element)
    {
        Window? window = Window.GetWindow(element);
        if (window is null)
        {
            return;
        }

        if (_outsideClickHandlers.TryGetValue(element, out _))
        {
            return;
        }

        MouseButtonEventHandler handler = (_, e) => HandleWindowPreviewMouseDown(element, e);
        _outsideClickHandlers.Add(element, handler);
        _outsideClickWindows.AddOrUpdate(element, window);
        window.AddHandler(UIElement.PreviewMouseDownEvent, handler, handledEventsToo: true);
    }

    private static void DetachOutsideClickHandler(FrameworkElement element)
    {
        if (!_outsideClickHandlers.TryGetValue(element, out MouseButtonEventHandler? handler))
        {
            return;
        }

        // The handler is removed from the window it was added to, even if the element has left it.
        _ = _outsideClickWindows.TryGetValue(element, out Window? window);
        _ = _outsideClickWindows.Remove(element);
        window?.RemoveHandler(UIElement.PreviewMouseDownEvent, handler);

        _ = _outsideClickHandlers.Remove(element);
    }

    /// <summary>
    /// Runs for every mouse press in the window. A press that the IsPointInsideBounds extension
    /// reports inside the element keeps it open. Any other press clears IsOpen, and OnIsOpenChanged
    /// then collapses the element and detaches this handler.
    /// </summary>
    private static void HandleWindowPreviewMouseDown(FrameworkElement element, MouseButtonEventArgs e)
    {
        if (!element.IsVisible)
        {
            return;
        }

        Point pointInElement = e.GetPosition(element);
        if (element.IsPointInsideBounds(pointInElement))
        {
            return;
        }

        SetIsOpen(element, false);
    }

    /// <summary>
    /// Centres the element horizontally on the target container's top-left point and puts its
    /// bottom edge VerticalGap above it, in canvas coordinates. For example, an origin of (200,
    /// 300), an element 120 by 40 and a gap of 8 give Left 200 - 60 = 140 and Top 300 - 40 - 8 =
    /// 252. A missing host, item, generated container or Canvas parent leaves the position
    /// unchanged.
    /// </summary>
    private static void Reposition(FrameworkElement element)
    {
        ItemsControl? itemsHost = GetItemsHost(element);
        if (itemsHost is null)
        {
            return;
        }

        object? targetItem = GetTargetItem(element);
        if (targetItem is null)
        {
            return;
        }

        var targetContainer = itemsHost.ItemContainerGenerator.ContainerFromItem(targetItem) as UIElement;
        if (targetContainer is null)
        {
            return;
        }

        if (element.Parent is not Canvas canvas)
        {
            return;
        }

        // TransformToVisual throws when the container and the canvas share no visual ancestor; the
        // exception is swallowed and the last position stays.
        try
        {
            Point origin = targetContainer.TransformToVisual(canvas).Transform(new Point(0, 0));
            double verticalGap = GetVerticalGap(element);

            Canvas.SetLeft(element, origin.X - element.ActualWidth / 2);
            Canvas.SetTop(element, origin.Y - element.ActualHeight - verticalGap);
        }
        catch
        {
        }
    }
}
