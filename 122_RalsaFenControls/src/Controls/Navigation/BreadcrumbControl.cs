/*
 * Hosts a page inside a WPF ContentControl and shows a clickable trail of breadcrumbs built from
 * the active crumb's chain of ParentCrumb links, plus optional canvas content and a description
 * read from attached properties set on the page. Navigation arrives from the host's
 * NavigationRequested event, from NavigationClick on any NavigationBar found inside the page, from
 * clicks on trail items and from the title bar back button. Each of these passes through
 * HandleTargetBreadcrumb, which updates history, rebuilds the trail and sets the host's
 * ActiveCrumb, and then the bubbling NavigationRequested routed event is raised. Template parts
 * are resolved in OnApplyTemplate, subscriptions are made on Loaded and undone on Unloaded or
 * Dispose, and the trail is built only after the template has been applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using RalsaFen.Controls.Controls.Accessibility;
using RalsaFen.Controls.Controls.Bars;
using RalsaFen.Controls.Controls.TitleBar;
using RalsaFen.Controls.Exceptions;
using RalsaFen.Controls.History;
using RalsaFen.Controls.Helpers;

namespace RalsaFen.Controls.Controls.Navigation;

/// <summary>
/// Breadcrumb control.
/// </summary>
#pragma warning disable CA1001
public sealed class BreadcrumbControl : ContentControl, IDisposable
#pragma warning restore CA1001
{
    /// <summary>
    /// Event triggered when a new breadcrumb is requested to be navigated to.
    /// </summary>
    public event NavigationEventHandler NavigationRequested
    {
        // Handlers are stored in the WPF routed event system, so listeners on ancestors also
        // receive the event as it bubbles up from this control.
        add => AddHandler(NavigationRequestedEvent, value);
        remove => RemoveHandler(NavigationRequestedEvent, value);
    }

    /// <summary>
    /// Raised after every handled navigation, with the target crumb (possibly null) in
    /// NavigationEventArgs.
    /// </summary>
    private static readonly RoutedEvent NavigationRequestedEvent =
        EventManager.RegisterRoutedEvent(
            nameof(NavigationRequested),
            RoutingStrategy.Bubble,
            typeof(NavigationEventHandler),
            typeof(BreadcrumbControl));

    /// <summary>
    /// Canvas content dependency property.
    /// </summary>
    public static readonly DependencyProperty CanvasContentProperty =
        DependencyProperty.RegisterAttached("CanvasContentInternal", typeof(IList), typeof(BreadcrumbControl),
            new PropertyMetadata(null));

    /// <summary>
    /// Canvas content size dependency property.
    /// </summary>
    public static readonly DependencyProperty CanvasContentSizeProperty =
        DependencyProperty.RegisterAttached("CanvasContentSize", typeof(ContentSize), typeof(BreadcrumbControl),
            new PropertyMetadata(ContentSize.Small));

    /// <summary>
    /// Description dependency property.
    /// </summary>
    public static readonly DependencyProperty DescriptionProperty =
        DependencyProperty.RegisterAttached("Description", typeof(object), typeof(BreadcrumbControl),
            new PropertyMetadata(null));

    /// <summary>
    /// Use default scrolling property dependency property.
    /// </summary>
    public static readonly DependencyProperty UseDefaultScrollingProperty =
        DependencyProperty.RegisterAttached("UseDefaultScrolling", typeof(bool), typeof(BreadcrumbControl),
            new PropertyMetadata(true));

    /// <summary>
    /// Attached setter; any DependencyObject can carry this flag.
    /// </summary>
    public static void SetUseDefaultScrolling(DependencyObject element, bool value)
        => element.SetValue(UseDefaultScrollingProperty, value);

    /// <summary>
    /// Falls back to the registered default (true) when the stored value is not a bool.
    /// </summary>
    public static bool GetUseDefaultScrolling(DependencyObject element)
        => element.GetValue(UseDefaultScrollingProperty) as bool? ?? (bool)UseDefaultScrollingProperty.DefaultMetadata.DefaultValue!;

    /// <summary>
    /// List item template dependency property.
    /// </summary>
    public static readonly DependencyProperty ListItemTemplateProperty =
        DependencyProperty.RegisterAttached("ListItemTemplate", typeof(DataTemplate), typeof(BreadcrumbControl),
            new PropertyMetadata(null));

    /// <summary>
    /// Attached setter for the template used by list items; this class only registers and exposes
    /// it.
    /// </summary>
    public static void SetListItemTemplate(DependencyObject element, DataTemplate value)
        => element.SetValue(ListItemTemplateProperty, value);

    /// <summary>
    /// Returns null when nothing was set, because the registered default is null.
    /// </summary>
    public static DataTemplate GetListItemTemplate(DependencyObject element)
        => (DataTemplate)element.GetValue(ListItemTemplateProperty);

    /// <summary>
    /// List item container style dependency property.
    /// </summary>
    public static readonly DependencyProperty ListItemContainerStyleProperty =
        DependencyProperty.RegisterAttached("ListItemContainerStyle", typeof(Style), typeof(BreadcrumbControl),
            new PropertyMetadata(null));

    /// <summary>
    /// Description of the page with interactive content in it for accessibility purposes.
    /// </summary>
    internal static readonly DependencyProperty ActiveDescriptionProperty = DependencyProperty.Register(nameof(ActiveDescription), typeof(object), typeof(BreadcrumbControl), new PropertyMetadata(null));

    /// <summary>
    /// Attached setter for the list item container style; the default is null.
    /// </summary>
    public static void SetListItemContainerStyle(DependencyObject element, Style value)
        => element.SetValue(ListItemContainerStyleProperty, value);

    /// <summary>
    /// Returns null when no style was set on the element.
    /// </summary>
    public static Style GetListItemContainerStyle(DependencyObject element)
        => (Style)element.GetValue(ListItemContainerStyleProperty);

    /// <summary>
    /// Large canvas content size dependency property.
    /// </summary>
    public static readonly DependencyProperty LargeCanvasContentSizeProperty =
        DependencyProperty.Register("LargeCanvasContentSize", typeof(Size), typeof(BreadcrumbControl), new PropertyMetadata(default(Size)));

    /// <summary>
    /// Small canvas content size dependency property.
    /// </summary>
    public static readonly DependencyProperty SmallCanvasContentSizeProperty =
        DependencyProperty.Register("SmallCanvasContentSize", typeof(Size), typeof(BreadcrumbControl), new PropertyMetadata(default(Size)));

    /// <summary>
    /// Content width dependency property.
    /// </summary>
    public static readonly DependencyProperty ContentWidthProperty =
        DependencyProperty.Register("ContentWidth", typeof(double), typeof(BreadcrumbControl),
            new PropertyMetadata(double.NaN));

    /// <summary>
    /// Active list breadcrumb dependency property.
    /// </summary>
    public static readonly DependencyProperty ActiveListBreadcrumbProperty =
        DependencyProperty.Register("ActiveListBreadcrumb", typeof(IBreadcrumb<INotifyCollectionChanged>),
            typeof(BreadcrumbControl), new PropertyMetadata(null));

    /// <summary>
    /// Host dependency property.
    /// </summary>
    public static readonly DependencyProperty HostProperty =
        DependencyProperty.Register(nameof(Host), typeof(IBreadcrumbHost), typeof(BreadcrumbControl),
            new PropertyMetadata(null, HostPropertyChangedCallback));

    /// <summary>
    /// Title bar back button text dependency property.
    /// </summary>
    public static readonly DependencyProperty TitleBarBackButtonTextProperty =
        DependencyProperty.Register(nameof(TitleBarBackButtonText), typeof(string), typeof(BreadcrumbControl),
            new PropertyMetadata(null, TitleBarBackButtonTextPropertyChangedCallback));

    /// <summary>
    /// Is rich description dependency property.
    /// </summary>
    internal static readonly DependencyProperty IsRichDescriptionProperty =
        DependencyProperty.Register("IsRichDescription", typeof(bool), typeof(BreadcrumbControl), new PropertyMetadata(false));

    /// <summary>
    /// Required template part; OnApplyTemplate checks it with Guard, and the breadcrumb trail is
    /// built into this WrapPanel.
    /// </summary>
    private const string PanelName = "PART_Panel";
    /// <summary>
    /// Optional template part that hosts the page's canvas content; every use is null-checked.
    /// </summary>
    private const string CanvasName = "PART_Canvas";
    /// <summary>
    /// Optional ScrollViewer, scrolled back to its start after each navigation.
    /// </summary>
    private const string ContentScrollViewerName = "ContentScrollViewer";

    /// <summary>
    /// True from the end of OnLoaded until OnUnloaded; Dispose reads it to choose between full
    /// cleanup and host-only cleanup.
    /// </summary>
    private bool _eventsAttached;

    static BreadcrumbControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(BreadcrumbControl), new FrameworkPropertyMetadata(null));
    }

    /// <summary>
    /// Creates AutomationPeer (<see cref="UIElement.OnCreateAutomationPeer"/>)
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        // Uses the library's generic automation peer so UI Automation can see the control.
        return new GenericAutomationPeer(this);
    }

    /// <summary>
    /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
    /// </summary>
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // The title bar is searched for in the containing window, so the control must already sit
        // in a Window when its template is applied.
        var window = System.Windows.Window.GetWindow(this);
        Guard.ThrowIfComponentNull(window, "BreadcrumbControl window");
        _titleBar = window.FindChild<TitleBar.TitleBar>();
        // Subscriptions to the title bar, content and host are deferred to OnLoaded, when the
        // visual tree is complete.
        Loaded += OnLoaded;
        // Lets PopulateItems run; before this point the breadcrumb panel does not exist yet.
        _templateApplied = true;
        _breadcrumbPanel = Template.FindName(PanelName, this) as WrapPanel;
        _canvas = Template.FindName(CanvasName, this) as Canvas;
        Guard.ThrowIfComponentNull(_breadcrumbPanel, PanelName);
        _scrollViewer = Template.FindName(ContentScrollViewerName, this) as ScrollViewer;
        // Optional grid whose DataContext is set to the page's DataContext in
        // SetValuesFromAttachedProperties.
        _descriptionGrid = Template.FindName("DescriptionGrid", this) as Grid;
    }

    /// <summary>
    /// Dispose resources.
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    public void Dispose()
    {
        ActionsUtilities.RunSafe(() => Loaded -= OnLoaded);

        // If OnLoaded never completed, only the host subscription can exist, because setting Host
        // subscribes through HostPropertyChangedCallback even before loading.
        if (!_eventsAttached)
        {
            UnregisterFromHostEvents(_host);
            return;
        }

        // Undoes each subscription made in OnLoaded and releases every NavigationBar that was
        // wired up.
        ActionsUtilities.RunSafe(() => Unloaded -= OnUnloaded);
        UnregisterFromContentControlEvents(_contentControl);
        DisposeMappedNavigationBars();
        UnregisterFromTitleBarEvents(_titleBar);
        UnregisterFromHostEvents(_host);
    }

    /// <summary>
    /// Called when the content changed.
    /// </summary>
    /// <param name="oldContent">Old content.</param>
    /// <param name="newContent">New content.</param>
    /// <exception cref="T:RalsaFen.Controls.Exceptions.RalsaFenArgumentException">Thrown when specific property is null or is of wrong type.</exception>
    protected override void OnContentChanged(object? oldContent, object? newContent)
    {
        base.OnContentChanged(oldContent, newContent);
        // Detaches from the previous inner ContentControl first, so it no longer drives trail or
        // canvas updates.
        UnregisterFromContentControlEvents(_contentControl);
        // The content must be a ContentControl; null content also fails this check and throws.
        if (newContent is not ContentControl contentControl)
        {
            throw new RalsaFenArgumentException("Direct BreadcrumbControl content must be of ContentControl type.");
        }

        _contentControl = contentControl;
        // Stored in a static property, so it is shared by every instance and holds the most
        // recently assigned content.
        ActiveContentControl = _contentControl;
        // Keeps keyboard focus off the wrapper so focus goes to the page inside it.
        _contentControl.Focusable = false;
        RegisterToContentControlEvents(_contentControl);
        // Forces the inner template to be built now so its descendants, such as NavigationBars,
        // can be found.
        _contentControl.ApplyTemplate();
    }

    // Needed for patching keyboard focus when new items loaded.
    internal static ContentControl? ActiveContentControl { get; private set; }

    /// <summary>
    /// Sets/gets an attached property value for use desired description.
    /// </summary>
    /// <param name="element">UiElement to store attribute at.</param>
    /// <param name="value">Desired value.</param>
    public static void SetDescription(DependencyObject element, object? value)
        => element?.SetValue(DescriptionProperty, value);

    /// <summary>
    /// Sets/gets an attached property value for use desired description.
    /// </summary>
    public static object? GetDescription(DependencyObject element)
        => element?.GetValue(DescriptionProperty);

    /// <summary>
    /// Sets/gets an attached property value for use desired canvas content size.
    /// </summary>
    /// <param name="element">UiElement to store attribute at.</param>
    /// <param name="value">Desired value.</param>
    public static void SetCanvasContentSize(FrameworkElement element, ContentSize value)
        => element?.SetValue(CanvasContentSizeProperty, value);

    /// <summary>
    /// Sets/gets an attached property value for use desired canvas content size.
    /// </summary>
    public static ContentSize GetCanvasContentSize(FrameworkElement element)
        => element?.GetValue(CanvasContentSizeProperty) as ContentSize? ?? default;

    /// <summary>
    /// Sets/gets an attached property value for use desired canvas content.
    /// </summary>
    public static void SetCanvasContent(FrameworkElement element, IList value)
        => element?.SetValue(CanvasContentProperty, value);

    /// <summary>
    /// Sets/gets an attached property value for use desired value.
    /// </summary>
    public static IList GetCanvasContent(FrameworkElement element)
    {
        // Creates the list lazily and stores it on the element, so items added to the returned
        // list persist. A null element gets a fresh list that is not stored anywhere.
        if (element?.GetValue(CanvasContentProperty) is not IList content)
        {
            content = new List<UIElement>();
            element?.SetValue(CanvasContentProperty, content);
        }

        return content;
    }

    /// <summary>
    /// Gets or sets a desired Large canvas content size.
    /// </summary>
    public Size LargeCanvasContentSize
    {
        get => (Size)GetValue(LargeCanvasContentSizeProperty);
        set => SetValue(LargeCanvasContentSizeProperty, value);
    }

    /// <summary>
    /// Gets or sets a desired Small canvas content size.
    /// </summary>
    public Size SmallCanvasContentSize
    {
        get => (Size)GetValue(SmallCanvasContentSizeProperty);
        set => SetValue(SmallCanvasContentSizeProperty, value);
    }

    /// <summary>
    /// Gets or sets a host interface for the breadcrumb.
    /// </summary>
    public IBreadcrumbHost Host
    {
        get => (IBreadcrumbHost)GetValue(HostProperty);
        set => SetValue(HostProperty, value);
    }

    /// <summary>
    /// Gets or sets a title bar back button text.
    /// </summary>
    public string TitleBarBackButtonText
    {
        get => (string)GetValue(TitleBarBackButtonTextProperty);
        set => SetValue(TitleBarBackButtonTextProperty, value);
    }

    /// <summary>
    /// Gets or sets an active list breadcrumb.
    /// </summary>
    public IBreadcrumb<INotifyCollectionChanged>? ActiveListBreadcrumb
    {
        get => (IBreadcrumb<INotifyCollectionChanged>)GetValue(ActiveListBreadcrumbProperty);
        set => SetValue(ActiveListBreadcrumbProperty, value);
    }

    /// <summary>
    /// Gets or sets an content width.
    /// </summary>
    public double ContentWidth
    {
        get => (double)GetValue(ContentWidthProperty);
        set => SetValue(ContentWidthProperty, value);
    }

    internal object ActiveDescription
    {
        get => GetValue(ActiveDescriptionProperty);
        set => SetValue(ActiveDescriptionProperty, value);
    }

    internal bool IsRichDescription
    {
        get => (bool)GetValue(IsRichDescriptionProperty);
        set => SetValue(IsRichDescriptionProperty, value);
    }

    private static void SetSeparatorItem(UIElementCollection collection)
    {
        // BreadcrumbSeperator is placed between two trail items; RegisterToBreadcrumbEvents calls
        // this only when the panel is not empty.
        collection?.Add(new BreadcrumbSeperator());
    }

    private static void HostPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // A null new value is ignored, so clearing Host leaves _host and its event subscription
        // unchanged.
        if (d is BreadcrumbControl control && e.NewValue is IBreadcrumbHost host)
        {
            control.SetHost(host);
        }
    }

    /// <summary>
    /// Refreshes the title bar text when the back button text changes, but only for a loaded
    /// control whose host has an active crumb.
    /// </summary>
    private static void TitleBarBackButtonTextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if ((d as BreadcrumbControl)?._host is null)
        {
            return;
        }

        if (IsBreadcrumbInactive(d as BreadcrumbControl))
        {
            return;
        }

        (d as BreadcrumbControl)?.SetTitleBarTitle((d as BreadcrumbControl)._host.ActiveCrumb);
    }

    /// <summary>
    /// Inactive means there is no control, no host or active crumb, or the control is not loaded.
    /// </summary>
    private static bool IsBreadcrumbInactive(BreadcrumbControl? breadcrumbControl)
        => breadcrumbControl is null || breadcrumbControl._host?.ActiveCrumb is null || breadcrumbControl?.IsLoaded is false;

    /// <summary>
    /// Moves the NavigationRequested subscription from the old host to the new one, so repeated
    /// calls do not add duplicate handlers, then tells the host it is ready.
    /// </summary>
    private void SetHost(IBreadcrumbHost host)
    {
        UnRegisterToHostEvents(_host);
        _host = host;
        RegisterToHostEvents(_host);
        _host.SetReady();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // Content control handlers are removed before being added again, so a Loaded that
            // fires more than once leaves a single subscription.
            RegisterToTitleBarEvents(_titleBar);
            UnregisterFromContentControlEvents(_contentControl);
            RegisterToContentControlEvents(_contentControl);
            // Host may be null here; any exception from this step is swallowed by the catch below.
            SetHost(Host);
            Unloaded += OnUnloaded;
        }
        catch
        {
            // ignored
        }
        finally
        {
            // Set even if a step above threw, so Dispose will still attempt full cleanup.
            _eventsAttached = true;
        }
    }

    /// <summary>
    /// Reverses OnLoaded and also clears the canvas, so the page's canvas elements are no longer
    /// its children.
    /// </summary>
    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        try
        {
            ActionsUtilities.RunSafe(() => Unloaded -= OnUnloaded);
            UnregisterFromContentControlEvents(_contentControl);
            DisposeMappedNavigationBars();
            UnregisterFromTitleBarEvents(_titleBar);
            UnRegisterToHostEvents(_host);
            _canvas?.Children.Clear();
            // Clears the static shared with other instances, even when another instance set it
            // last.
            ActiveContentControl = null;
        }
        catch
        {
            // ignored
        }
        finally
        {
            _eventsAttached = false;
            // Runs whether or not cleanup failed, returning the title bar to the window title with
            // no back button.
            ResetTitleBarTitle();
        }
    }

    private void SetTitleBarTitle(IBreadcrumb crumb)
    {
        // The lifted ! makes the value null when there is no host or history manager, and then the
        // crumb's parent decides. Example: no history manager and a crumb with a parent gives
        // true; a root crumb gives false.
        var showBackButton = !_host?.HistoryManager?.IsHistoryEmpty() ?? crumb.ParentCrumb is not null;
        if (_titleBar is null)
        {
            return;
        }

        _titleBar.IsBackButtonVisibleInternal = showBackButton;
        // With a back button the title bar shows TitleBarBackButtonText, otherwise the owning
        // window's title.
        _titleBar.Title = showBackButton
            ? TitleBarBackButtonText
            : _titleBar.Owner?.Title;
    }

    private void ResetTitleBarTitle()
    {
        if (_titleBar is null)
        {
            return;
        }

        _titleBar.IsBackButtonVisibleInternal = false;
        _titleBar.Title = _titleBar.Owner?.Title;
    }

    private void RegisterToHostEvents(IBreadcrumbHost host)
    {
        host.NavigationRequested += CrumbOnNavigationRequested;
    }

    private void UnRegisterToHostEvents(IBreadcrumbHost? host)
    {
        if (host is not null)
        {
            host.NavigationRequested -= CrumbOnNavigationRequested;
        }
    }

    /// <summary>
    /// Called on every layout pass, so it compares sets: only bars not seen before get a handler,
    /// and bars that left the page are released.
    /// </summary>
    private void RegisterToNavigationBarEvents(ContentControl? contentControl)
    {
        lock (_lock)
        {
            // Collects the NavigationBars currently inside the page; the HashSet removes
            // duplicates before the comparison below.
            var navBars = new HashSet<NavigationBar>(contentControl.FindChildren<NavigationBar>());

            foreach (var navBar in navBars.Where(navBar => !_mappedNavigationBars.Contains(navBar)))
            {
                navBar.NavigationClick += NavigationBarOnNavigationClick;
            }

            foreach (var navBar in _mappedNavigationBars.Where(navBar => !navBars.Contains(navBar)))
            {
                DisposeNavigationItem(navBar);
            }

            // Replaces the tracked set, so the next pass compares against the bars found now.
            _mappedNavigationBars = navBars;
        }
    }

    private void UnregisterFromHostEvents(IBreadcrumbHost? host)
    {
        if (host is null)
        {
            return;
        }

        ActionsUtilities.RunSafe(() => host.NavigationRequested -= CrumbOnNavigationRequested);
    }

    /// <summary>
    /// Unsubscribes the bar and disposes its Icon, ignoring failures in either step.
    /// </summary>
    private void DisposeNavigationItem(NavigationBar navigationBar)
    {
        ActionsUtilities.RunSafe(() => navigationBar.NavigationClick -= NavigationBarOnNavigationClick);

        try
        {
            navigationBar.Icon?.Dispose();
        }
        catch
        {
            // Ignore
        }
    }

    private void DisposeMappedNavigationBars()
    {
        lock (_lock)
        {
            foreach (var navBar in _mappedNavigationBars)
            {
                DisposeNavigationItem(navBar);
            }

            // Empties the set, so the next layout pass subscribes every bar it finds again.
            _mappedNavigationBars.Clear();
        }
    }

    private void RegisterToTitleBarEvents(TitleBar.TitleBar? titleBar)
    {
        if (titleBar is not null)
        {
            titleBar.BackButtonClicked += TitleBarOnNavigateBack;
        }
    }

    private void UnregisterFromTitleBarEvents(TitleBar.TitleBar? titleBar)
    {
        if (titleBar is not null)
        {
            ActionsUtilities.RunSafe(() => titleBar.BackButtonClicked -= TitleBarOnNavigateBack);
        }
    }

    private void TitleBarOnNavigateBack(object sender, RoutedEventArgs e)
    {
        Guard.ThrowIfArgumentNull(_host, nameof(_host));

        // With history, the last entry is taken and navigated to without being recorded again.
        // Without history, the active crumb's parent is the target.
        if (_host?.HistoryManager is not null)
        {
            // A last entry that is not an IBreadcrumb becomes null; HandleTargetBreadcrumb then
            // changes nothing, but the routed event is still raised with a null target.
            var last = _host.HistoryManager.TakeLastEntry() as IBreadcrumb;
            NavigateBackViaHistoryManager(last);
        }
        else
        {
            CrumbOnNavigationRequested(sender, _host.ActiveCrumb.ParentCrumb);
        }
    }

    private void UnregisterFromContentControlEvents(ContentControl? contentControl)
    {
        if (contentControl is null)
        {
            return;
        }

        ActionsUtilities.RunSafe(() => contentControl.Loaded -= ContentControlOnLoaded);
        ActionsUtilities.RunSafe(() => contentControl.LayoutUpdated -= ContentControlOnLayoutUpdated);
    }

    private void RegisterToContentControlEvents(ContentControl? contentControl)
    {
        if (contentControl is null)
        {
            return;
        }

        contentControl.Loaded += ContentControlOnLoaded;
        contentControl.LayoutUpdated += ContentControlOnLayoutUpdated;
    }

    /// <summary>
    /// Fires after every layout pass of the page, so NavigationBars added later are picked up.
    /// </summary>
    private void ContentControlOnLayoutUpdated(object sender, EventArgs e)
    {
        AttachToNavigationBars();
    }

    private void ContentControlOnLoaded(object sender, RoutedEventArgs e)
    {
        // This is the outer control's Content; when it is null there is nothing to show.
        if (Content is null)
        {
            return;
        }

        // Needed for cases when page has it's content changed due to certain changes in UI.
        SetValuesFromAttachedProperties();

        Guard.ThrowIfComponentNull(_contentControl, nameof(_contentControl));

        // The crumb is the page's DataContext when the page is a FrameworkElement, otherwise the
        // content itself; a value that is not an IBreadcrumb becomes null and PopulateItems does
        // nothing.
        if (_contentControl.Content is FrameworkElement frameworkElement)
        {
            PopulateItems(frameworkElement.DataContext as IBreadcrumb);
        }
        else
        {
            PopulateItems(_contentControl.Content as IBreadcrumb);
        }
    }

    private void AttachToNavigationBars()
    {
        RegisterToNavigationBarEvents(_contentControl);
    }

    /// <summary>
    /// Recurses through ParentCrumb so the root comes first and the given crumb last. Example: C
    /// whose parent is B, whose parent is A, yields A, B, C. Recursion depth equals the length of
    /// the chain.
    /// </summary>
    private IEnumerable<IBreadcrumb> BuildCrumbs(IBreadcrumb breadcrumb)
    {
        if (breadcrumb.ParentCrumb is not null)
        {
            foreach (var crumb in BuildCrumbs(breadcrumb.ParentCrumb))
            {
                yield return crumb;
            }
        }

        yield return breadcrumb;
    }

    private void CrumbOnNavigationRequested(object? sender, IBreadcrumb target)
    {
        NavigateTo(target);
    }

    private void NavigationBarOnNavigationClick(object sender, NavigationEventArgs args)
    {
        NavigateTo(args.Target);
    }

    /// <summary>
    /// Used for host and NavigationBar requests; the target is recorded in history.
    /// </summary>
    private void NavigateTo(IBreadcrumb? target)
    {
        HandleTargetBreadcrumb(target);
        RaiseEvent(new NavigationEventArgs(NavigationRequestedEvent, target));
        SetValuesFromAttachedProperties();
        AttachToNavigationBars();
    }

    /// <summary>
    /// Same steps as NavigateTo, but the target is not added to history, because it was just taken
    /// from there.
    /// </summary>
    private void NavigateBackViaHistoryManager(IBreadcrumb? target)
    {
        HandleTargetBreadcrumb(target, addToHistory: false);
        RaiseEvent(new NavigationEventArgs(NavigationRequestedEvent, target));
        SetValuesFromAttachedProperties();
        AttachToNavigationBars();
    }

    private void HandleTargetBreadcrumb(IBreadcrumb? breadcrumb, bool addToHistory = true)
    {
        // The host is required even when the target is null.
        Guard.ThrowIfArgumentNull(_host, nameof(_host));

        if (breadcrumb is null)
        {
            // Return since target is null
            return;
        }

        // Null when the crumb is not an IBreadcrumb<INotifyCollectionChanged>.
        ActiveListBreadcrumb = breadcrumb as IBreadcrumb<INotifyCollectionChanged>;
        if (addToHistory)
        {
            // Must run before ActiveCrumb is set below, because HandleHistory records the crumb
            // that is being left.
            HandleHistory(breadcrumb);
        }
        PopulateItems(breadcrumb);
        _host.ActiveCrumb = breadcrumb;
        // New content starts scrolled to the top.
        _scrollViewer?.ScrollToHome();
        ContentTemplateSelector = new BreadcrumbsContentSelector();
    }

    /// <summary>
    /// Records the crumb being left unless the target is the same crumb. Moving to a root crumb
    /// clears all history, including that new entry. Example: active B, target root A, so B is
    /// added and then cleared, and the back button hides.
    /// </summary>
    private void HandleHistory(IBreadcrumb breadcrumb)
    {
        var active = _host.ActiveCrumb;
        if (!ReferenceEquals(breadcrumb, active))
        {
            _host?.HistoryManager?.Add(active);
        }

        if (breadcrumb?.ParentCrumb is null)
        {
            _host?.HistoryManager?.Clear();
        }
    }

    private void PopulateItems(IBreadcrumb? crumb)
    {
        // Before OnApplyTemplate the panel is not resolved, so calls from early Loaded events are
        // skipped.
        if (!_templateApplied || crumb is null)
        {
            return;
        }

        // The trail is always rebuilt from scratch rather than updated.
        _breadcrumbPanel?.Children.Clear();

        RegisterToBreadcrumbEvents(crumb);
        SetTitleBarTitle(crumb);
        // Forces a synchronous layout so the new trail is measured right away.
        UpdateLayout();
    }

    private void RegisterToBreadcrumbEvents(IBreadcrumb crumb)
    {
        var crumbs = BuildCrumbs(crumb);
        foreach (var crm in crumbs)
        {
            // A separator goes before every item except the first. Example: A, B, C gives A,
            // separator, B, separator, C.
            if (_breadcrumbPanel is not null && _breadcrumbPanel.Children.Count != 0)
            {
                SetSeparatorItem(_breadcrumbPanel.Children);
            }

            if (_breadcrumbPanel?.Children is not null)
            {
                SetItem(_breadcrumbPanel.Children, crm);
            }
        }
    }

    /// <summary>
    /// Copies the page's attached properties onto this control: canvas content and size, the
    /// description and whether it is rich.
    /// </summary>
    private void SetValuesFromAttachedProperties()
    {
        if (_canvas is null || _contentControl?.Content is null)
        {
            return;
        }

        var canvasContent = GetCanvasContent(_contentControl.Content as FrameworkElement);
        var size = GetCanvasContentSize(_contentControl.Content as FrameworkElement);
        // Existing canvas children are removed before the page's content is added again.
        _canvas.Children.Clear();
        if (canvasContent is not null && canvasContent.Count != 0)
        {
            _canvas.Children.AddRange(canvasContent as IList<UIElement>);

            switch (size)
            {
                case ContentSize.Small:
                    // Small and Large apply this control's configured size to the canvas and to
                    // each FrameworkElement in the content.
                    ConsolidateCanvasSize(canvasContent.OfType<FrameworkElement>(), SmallCanvasContentSize);
                    break;
                case ContentSize.Large:
                    ConsolidateCanvasSize(canvasContent.OfType<FrameworkElement>(), LargeCanvasContentSize);
                    break;
                case ContentSize.Custom:
                    // Custom keeps each item's own size and sizes the canvas to the largest Width
                    // and the largest Height among them.
                    ConsolidateCanvasSize(canvasContent.OfType<FrameworkElement>());
                    break;
            }

            _canvas.Visibility = Visibility.Visible;
        }
        else
        {
            // Empty or missing canvas content hides the canvas and takes up no layout space.
            _canvas.Visibility = Visibility.Collapsed;
        }

        ActiveDescription = GetDescription(_contentControl.Content as FrameworkElement);
        // Rich means any non-null value that is not a string. Example: the string "Details" gives
        // false; a TextBlock gives true.
        IsRichDescription = ActiveDescription is not string && ActiveDescription is not null;
        if (_descriptionGrid is not null)
        {
            // The page's DataContext comes first, and this control's DataContext is the fallback.
            _descriptionGrid.DataContext = (_contentControl.Content as FrameworkElement)?.DataContext ?? DataContext;
        }
    }

    private void ConsolidateCanvasSize(IEnumerable<FrameworkElement> items)
    {
        // Width and Height are taken separately, so the result may combine the width of one item
        // with the height of another.
        var width = items.Max(l => l.Width);
        var height = items.Max(l => l.Height);
        SetSize(_canvas, new Size(width, height));
    }

    private void ConsolidateCanvasSize(IEnumerable<FrameworkElement> items, Size size)
    {
        SetSize(_canvas, size);
        foreach (var itm in items)
        {
            SetSize(itm, size);
        }
    }

    /// <summary>
    /// A null element is ignored, which covers a missing canvas part.
    /// </summary>
    private void SetSize(FrameworkElement? element, Size size)
    {
        if (element is null)
        {
            return;
        }

        element.Width = size.Width;
        element.Height = size.Height;
    }

    private BreadcrumbItem CreateItem(IBreadcrumb breadcrumb)
    {
        // The title is set first and then replaced by a binding to the crumb's Title, so later
        // changes to the title show up in the trail.
        var crumbItem = new BreadcrumbItem
        {
            Title = breadcrumb?.Title ?? string.Empty,
        };

        var binding = new Binding(nameof(breadcrumb.Title)) { Source = breadcrumb };
        BindingOperations.SetBinding(crumbItem, BreadcrumbItem.TitleProperty, binding);

        return crumbItem;
    }

    private void SetItem(UIElementCollection collection, IBreadcrumb breadcrumb)
    {
        var item = CreateItem(breadcrumb);
        // The handler captures both the crumb and its UI item, so OnItemSelected can tell whether
        // the current, last item was clicked.
        item.Click += (sender, args) => OnItemSelected(new BreadcrumbEventArgs(breadcrumb, item));

        // Because of separators, [^2] is the previous trail item. Example: adding B to [A,
        // separator] gives Count 2, [^2] is A, and B is appended to A.Children.
        if (collection.Count > 1 && collection[^2] as BreadcrumbItem is { } previous)
        {
            previous.Children ??= new List<BreadcrumbItem>();
            previous.Children.Add(item);
        }

        collection.Add(item);
    }

    private void OnItemSelected(BreadcrumbEventArgs e)
    {
        // Clicking the last item, which is the current page, does nothing.
        if (ReferenceEquals(e.UiBreadcrumb, _breadcrumbPanel?.Children[^1]))
        {
            return;
        }

        // Navigating from the trail is recorded in history, like NavigateTo.
        HandleTargetBreadcrumb(e.Breadcrumb, addToHistory: true);
        RaiseEvent(new NavigationEventArgs(NavigationRequestedEvent, e.Breadcrumb));
        AttachToNavigationBars();
        SetValuesFromAttachedProperties();
    }

    /// <summary>
    /// NavigationBars that currently have the click handler; the whole set is replaced on each
    /// rescan.
    /// </summary>
    private HashSet<NavigationBar> _mappedNavigationBars = new HashSet<NavigationBar>();
    /// <summary>
    /// Guards the set against concurrent changes between rescans and disposal.
    /// </summary>
    private readonly object _lock = new();
    private WrapPanel? _breadcrumbPanel;
    private ContentControl? _contentControl;
    private Canvas? _canvas;
    private bool _templateApplied;
    /// <summary>
    /// The host whose NavigationRequested this control is subscribed to; set only through SetHost.
    /// </summary>
    private IBreadcrumbHost? _host;
    /// <summary>
    /// Found in the containing window in OnApplyTemplate; may be null, and every use checks for
    /// that.
    /// </summary>
    private TitleBar.TitleBar? _titleBar;
    private ScrollViewer? _scrollViewer;
    private Grid? _descriptionGrid;
}
