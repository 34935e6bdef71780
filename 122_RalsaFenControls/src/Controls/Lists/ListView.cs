/*
 * A list view that gives itself a style when it loads and numbers its realized containers for
 * screen readers. It can also feed an internal collection for a ScrollableContentView. When items
 * change or the control initializes, a ScrollableContentView rebuilds ItemsSourceInternal with the
 * view's content first and then every item, disposing dropped entries. Each time the container
 * generator finishes, every generated container gets its position and the total count as
 * automation properties. The control adds the same look-related dependency properties as the
 * custom ListBox and uses that ListBox's automation peer.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using RalsaFen.Controls.Controls.DataStructures;
using RalsaFen.Controls.Controls.Lists.Accessibility;

namespace RalsaFen.Controls.Controls.Lists;

public class ListView : System.Windows.Controls.ListView
{
    /// <summary>
    /// This holds the combined list (view content plus items) built for a ScrollableContentView.
    /// The class itself never binds it to anything.
    /// </summary>
    internal static readonly DependencyProperty ItemsSourceInternalProperty =
        DependencyProperty.Register(nameof(ItemsSourceInternal), typeof(BindableCollection<object>), typeof(ListView), new PropertyMetadata(null));

    public static readonly DependencyProperty ShowItemBordersProperty;
    public static readonly DependencyProperty MakeTightProperty;
    public static readonly DependencyProperty CornerRadiusProperty;
    public static readonly DependencyProperty FirstElementsTopSpacingEnabledProperty;
    public static readonly DependencyProperty LastElementsBottomSpacingEnabledProperty;
    public static readonly DependencyProperty ScrollViewerStyleProperty;

    /// <summary>
    /// The handlers are registered through WeakEventManager, which keeps only weak references to
    /// them.
    /// </summary>
    public ListView()
    {
        WeakEventManager<ListView, RoutedEventArgs>.AddHandler(this, nameof(Loaded), OnLoaded);

        WeakEventManager<System.Windows.Controls.ItemContainerGenerator, EventArgs>.AddHandler(
            this.ItemContainerGenerator,
            nameof(System.Windows.Controls.ItemContainerGenerator.StatusChanged),
            this.AttachFullItemsCountWithVirtualizationAutomationProperties);

        // Each instance gets its own collection here, because a reference-type default in the
        // metadata would be one object shared by every ListView.
        this.ItemsSourceInternal = new BindableCollection<object>();
    }

    /// <summary>
    /// The key is the runtime type, so a subclass looks up a resource keyed by its own type rather
    /// than by ListView.
    /// </summary>
    public object ListViewDefaultStyle => this.GetType();

    static ListView()
    {
        ShowItemBordersProperty = DependencyProperty.Register(
            nameof(ShowItemBorders),
            typeof(bool),
            typeof(ListView),
            new PropertyMetadata(false)
        );

        MakeTightProperty = DependencyProperty.Register(
            nameof(MakeTight),
            typeof(bool),
            typeof(ListView),
            new PropertyMetadata(false)
        );

        CornerRadiusProperty = DependencyProperty.Register(
            nameof(CornerRadius),
            typeof(CornerRadius),
            typeof(ListView),
            new PropertyMetadata(new CornerRadius())
        );

        FirstElementsTopSpacingEnabledProperty = DependencyProperty.Register(
            nameof(FirstElementsTopSpacingEnabled),
            typeof(bool),
            typeof(ListView),
            new PropertyMetadata(true)
        );

        LastElementsBottomSpacingEnabledProperty = DependencyProperty.Register(
            nameof(LastElementsBottomSpacingEnabled),
            typeof(bool),
            typeof(ListView),
            new PropertyMetadata(true)
        );

        ScrollViewerStyleProperty = DependencyProperty.Register(
            nameof(ScrollViewerStyle),
            typeof(Style),
            typeof(ListView),
            new PropertyMetadata(null)
        );

        DefaultStyleKeyProperty.OverrideMetadata(typeof(ListView), new FrameworkPropertyMetadata(null));
        // The default selection mode for this type is Single, which applies unless a style or
        // local value sets it.
        SelectionModeProperty.OverrideMetadata(typeof(ListView), new FrameworkPropertyMetadata(SelectionMode.Single));
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new Accessibility.ListBoxAutomationPeer(this);
    }

    internal BindableCollection<object> ItemsSourceInternal
    {
        get => (BindableCollection<object>)GetValue(ItemsSourceInternalProperty);
        set => SetValue(ItemsSourceInternalProperty, value);
    }

    public bool FirstElementsTopSpacingEnabled
    {
        get => (bool)GetValue(FirstElementsTopSpacingEnabledProperty);
        set => SetValue(FirstElementsTopSpacingEnabledProperty, value);
    }

    public bool LastElementsBottomSpacingEnabled
    {
        get => (bool)GetValue(LastElementsBottomSpacingEnabledProperty);
        set => SetValue(LastElementsBottomSpacingEnabledProperty, value);
    }

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    public bool ShowItemBorders
    {
        get => (bool)GetValue(ShowItemBordersProperty);
        set => SetValue(ShowItemBordersProperty, value);
    }

    public bool MakeTight
    {
        get => (bool)GetValue(MakeTightProperty);
        set => SetValue(MakeTightProperty, value);
    }

    public Style ScrollViewerStyle
    {
        get => (Style)GetValue(ScrollViewerStyleProperty);
        set => SetValue(ScrollViewerStyleProperty, value);
    }

    protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
    {
        base.OnItemsChanged(e);
        // The view's combined list is rebuilt after every collection change, not just once.
        HandleView();
    }

    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);
        // This builds the combined list for items that are already present before any change
        // notification arrives.
        HandleView();
    }

    /// <summary>
    /// There are three cases. With no View and no Style, the style comes from a resource keyed by
    /// the runtime type. With a View, any existing Style is replaced by the resource under
    /// DefaultStyleKey. With a Style but no View, nothing changes. This runs every time Loaded
    /// fires.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (View == null && Style == null)
        {
            SetStyle(ListViewDefaultStyle);
        }
        else if (this.View != null)
        {
            SetStyle(this.DefaultStyleKey);
        }
    }

    /// <summary>
    /// This runs on every generator status change but acts only after containers have been
    /// generated. Virtualized indexes have no container and are skipped. With 100 items, the
    /// container at index 4 gets position 5 and set size 100.
    /// </summary>
    private void AttachFullItemsCountWithVirtualizationAutomationProperties(object? sender, EventArgs e)
    {
        if (ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
        {
            return;
        }

        int collectionCount = this.Items.Count;

        for (int index = 0; index < collectionCount; index++)
        {
            if (ItemContainerGenerator.ContainerFromIndex(index) is ListViewItem listBoxItem)
            {
                AutomationProperties.SetSizeOfSet(listBoxItem, collectionCount);
                AutomationProperties.SetPositionInSet(listBoxItem, index + 1);
            }
        }
    }

    private void HandleView()
    {
        // Any other View type, or no View at all, leaves ItemsSourceInternal untouched.
        if (this.View is ScrollableContentView scrollableContentView)
        {
            this.HandleItemsChangedOnScrollableContentView(scrollableContentView);
        }
    }

    /// <summary>
    /// The lookup uses application-level resources only. A missing key or a non-Style value sets
    /// Style to null. Any exception, for example when Application.Current is null, is swallowed and
    /// leaves Style unchanged.
    /// </summary>
    private void SetStyle(object styleKey)
    {
        try
        {
            this.Style = Application.Current.Resources[styleKey] as Style;
        }
        catch
        {

        }
    }

    /// <summary>
    /// Rebuilds the internal source from scratch: disposable old entries that are no longer items
    /// or the view's content are disposed first, the view's content goes at index 0, then all
    /// items follow in order.
    /// </summary>
    private void HandleItemsChangedOnScrollableContentView(ScrollableContentView scrollableContentView)
    {
        // Except uses default equality and also drops duplicates. Entries still present in Items,
        // or equal by reference to the view's content, are not disposed. This has to run before
        // Clear, which removes the last references to the old entries.
        foreach (IDisposable disposable in this.ItemsSourceInternal
                     .Except(this.Items.Cast<object>())
                     .Where(item => !ReferenceEquals(item, scrollableContentView.Content))
                     .OfType<IDisposable>())
        {
            disposable.Dispose();
        }

        this.ItemsSourceInternal.Clear();

        // The DataContext is assigned before the content is added. It overwrites any DataContext
        // of the content's own, and becomes null when the logical Parent is not a
        // FrameworkElement.
        this.AssignParentsDataContextToScrollableContentView(scrollableContentView);

        this.ItemsSourceInternal.Add(scrollableContentView.Content);
        this.ItemsSourceInternal.AddRange(this.Items.Cast<object>());
    }

    private void AssignParentsDataContextToScrollableContentView(ScrollableContentView scrollableContentView)
    {
        if (scrollableContentView.Content is FrameworkElement boundContentFrameworkElement)
        {
            boundContentFrameworkElement.DataContext = (this.Parent as FrameworkElement)?.DataContext;
        }
    }
}
