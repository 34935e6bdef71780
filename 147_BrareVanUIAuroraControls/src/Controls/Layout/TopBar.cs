using BrareVan.UI.Aurora.Controls.Accessibility;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout;

/// <summary>
/// Window title bar. Window commands are bound per instance in the constructor, so template buttons
/// using the static routed commands reach this bar.
/// </summary>
public class TopBar : Control
{
    private const string RootElementName = "PART_LayoutRoot";

    private System.Windows.Window? _owner;

    /// <summary>
    /// Identifies the <see cref="TitleProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
        nameof(Title),
        typeof(string),
        typeof(TopBar),
        new PropertyMetadata(default(string)));

    /// <summary>
    /// Identifies the <see cref="WindowStateProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty WindowStateProperty = DependencyProperty.Register(
        nameof(WindowState),
        typeof(WindowState),
        typeof(TopBar),
        new PropertyMetadata(WindowState.Normal));

    /// <summary>
    /// Identifies the <see cref="IsDraggingDisabledProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsDraggingDisabledProperty = DependencyProperty.Register(
        nameof(IsDraggingDisabled),
        typeof(bool),
        typeof(TopBar),
        new PropertyMetadata(false));

    /// <summary>
    /// Identifies the <see cref="IsBackButtonVisibleProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsBackButtonVisibleProperty = DependencyProperty.Register(
        nameof(IsBackButtonVisible),
        typeof(bool),
        typeof(TopBar),
        new PropertyMetadata(false));

    /// <summary>
    /// Identifies the <see cref="BackCommandProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty BackCommandProperty = DependencyProperty.Register(
        nameof(BackCommand),
        typeof(ICommand),
        typeof(TopBar));

    /// <summary>
    /// Identifies the <see cref="CornerRadiusProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof(CornerRadius),
        typeof(CornerRadius),
        typeof(TopBar),
        new PropertyMetadata(default(CornerRadius)));

    /// <summary>
    /// Identifies the <see cref="BackgroundOverrideProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty BackgroundOverrideProperty = DependencyProperty.Register(
        nameof(BackgroundOverride),
        typeof(Color),
        typeof(TopBar),
        new PropertyMetadata(Colors.Transparent));

    /// <summary>
    /// Identifies the <see cref="SearchInputProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SearchInputProperty = DependencyProperty.Register(
        nameof(SearchInput),
        typeof(object),
        typeof(TopBar),
        new PropertyMetadata(default(object)));

    /// <summary>
    /// Identifies the <see cref="LeftSearchInputOffsetProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty LeftSearchInputOffsetProperty = DependencyProperty.Register(
        nameof(LeftSearchInputOffset),
        typeof(GridLength),
        typeof(TopBar),
        new PropertyMetadata(default(GridLength)));

    /// <summary>
    /// Identifies the <see cref="MaxSearchInputBlockWidthProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty MaxSearchInputBlockWidthProperty = DependencyProperty.Register(
        nameof(MaxSearchInputBlockWidth),
        typeof(double),
        typeof(TopBar),
        new PropertyMetadata(default(double)));

    /// <summary>
    /// Identifies the <see cref="SlotLeftProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SlotLeftProperty = DependencyProperty.Register(
        nameof(SlotLeft),
        typeof(object),
        typeof(TopBar));

    /// <summary>
    /// Identifies the <see cref="SlotRightProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty SlotRightProperty = DependencyProperty.Register(
        nameof(SlotRight),
        typeof(object),
        typeof(TopBar));

    /// <summary>
    /// Identifies the <see cref="BackButtonClickedEvent"/> routed event.
    /// </summary>
    private static readonly RoutedEvent BackButtonClickedEvent = EventManager.RegisterRoutedEvent(
        nameof(BackButtonClicked),
        RoutingStrategy.Bubble,
        typeof(RoutedEventHandler),
        typeof(TopBar));

    /// <summary>
    /// Identifies the <see cref="CloseButtonClickedEvent"/> routed event.
    /// </summary>
    private static readonly RoutedEvent CloseButtonClickedEvent = EventManager.RegisterRoutedEvent(
        nameof(CloseButtonClicked),
        RoutingStrategy.Bubble,
        typeof(RoutedEventHandler),
        typeof(TopBar));

    /// <summary>
    /// The commands are static and shared by every TopBar. Each instance handles them through its
    /// own CommandBindings.
    /// </summary>
    static TopBar()
    {
        CloseCommand = new RoutedCommand(nameof(CloseCommand), typeof(TopBar));
        MinimizeCommand = new RoutedCommand(nameof(MinimizeCommand), typeof(TopBar));
        MaximizeCommand = new RoutedCommand(nameof(MaximizeCommand), typeof(TopBar));
        RestoreCommand = new RoutedCommand(nameof(RestoreCommand), typeof(TopBar));
        DefaultStyleKeyProperty.OverrideMetadata(typeof(TopBar), new FrameworkPropertyMetadata(typeof(TopBar)));
    }

    /// <inheritdoc/>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new TopBarControlAutomationPeer(this);
    }

    /// <summary>
    /// Represents the close command associated with the <see cref="TopBar"/>.
    /// </summary>
    public static RoutedCommand CloseCommand { get; }

    /// <summary>
    /// Represents the minimize command associated with the <see cref="TopBar"/>.
    /// </summary>
    public static RoutedCommand MinimizeCommand { get; }

    /// <summary>
    /// Represents the maximize command associated with the <see cref="TopBar"/>.
    /// </summary>
    public static RoutedCommand MaximizeCommand { get; }

    /// <summary>
    /// Represents the restore command associated with the <see cref="TopBar"/>.
    /// </summary>
    public static RoutedCommand RestoreCommand { get; }

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    /// <summary>
    /// Gets or sets the window state.
    /// </summary>
    public WindowState WindowState
    {
        get => (WindowState)GetValue(WindowStateProperty);
        set => SetValue(WindowStateProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether dragging is disabled.
    /// </summary>
    public bool IsDraggingDisabled
    {
        get => (bool)GetValue(IsDraggingDisabledProperty);
        set => SetValue(IsDraggingDisabledProperty, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether the back button is visible.
    /// </summary>
    public bool IsBackButtonVisible
    {
        get => (bool)GetValue(IsBackButtonVisibleProperty);
        set => SetValue(IsBackButtonVisibleProperty, value);
    }

    /// <summary>
    /// Gets or sets the back command.
    /// </summary>
    public ICommand? BackCommand
    {
        get => (ICommand?)GetValue(BackCommandProperty);
        set => SetValue(BackCommandProperty, value);
    }

    /// <summary>
    /// Gets or sets the corner radius.
    /// </summary>
    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }

    /// <summary>
    /// Gets or sets the background override color.
    /// </summary>
    public Color BackgroundOverride
    {
        get => (Color)GetValue(BackgroundOverrideProperty);
        set => SetValue(BackgroundOverrideProperty, value);
    }

    public object? SearchInput
    {
        get => GetValue(SearchInputProperty);
        set => SetValue(SearchInputProperty, value);
    }

    public double MaxSearchInputBlockWidth
    {
        get => (double)GetValue(MaxSearchInputBlockWidthProperty);
        set => SetValue(MaxSearchInputBlockWidthProperty, value);
    }

    public GridLength LeftSearchInputOffset
    {
        get => (GridLength)GetValue(LeftSearchInputOffsetProperty);
        set => SetValue(LeftSearchInputOffsetProperty, value);
    }

    /// <summary>
    /// Defaults to 80 and is replaced by the "Spacing20" resource when that resolves to a double.
    /// </summary>
    internal double CompactModeLeftMargin { get; private set; } = 80.0d;

    public object? SlotLeft
    {
        get => GetValue(SlotLeftProperty);
        set => SetValue(SlotLeftProperty, value);
    }

    public object? SlotRight
    {
        get => GetValue(SlotRightProperty);
        set => SetValue(SlotRightProperty, value);
    }

    /// <summary>
    /// Identifies the <see cref="VariantProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty VariantProperty = DependencyProperty.Register(
        nameof(Variant),
        typeof(TopBarVariant),
        typeof(TopBar),
        new PropertyMetadata(TopBarVariant.Full));

    public TopBarVariant Variant
    {
        get => (TopBarVariant)GetValue(VariantProperty);
        set => SetValue(VariantProperty, value);
    }

    /// <summary>
    /// Gets or sets the owner of the top bar.
    /// </summary>
    public System.Windows.Window? Owner
    {
        get => _owner;
        private set
        {
            _owner = value;
            // The owner title is copied only when it differs from the window's ToString() and
            // DataContext text, so placeholder titles are not shown.
            if (_owner?.Title is not null && _owner.Title != _owner.ToString() && _owner.Title != _owner.DataContext?.ToString())
            {
                Title = _owner.Title;
            }
        }
    }

    /// <summary>
    /// Occurs when the back button is clicked.
    /// </summary>
    public event RoutedEventHandler BackButtonClicked
    {
        add => AddHandler(BackButtonClickedEvent, value);
        remove => RemoveHandler(BackButtonClickedEvent, value);
    }

    /// <summary>
    /// Occurs when the close button is clicked.
    /// </summary>
    public event RoutedEventHandler CloseButtonClicked
    {
        add => AddHandler(CloseButtonClickedEvent, value);
        remove => RemoveHandler(CloseButtonClickedEvent, value);
    }

    public TopBar()
    {
        // The initial title comes from the main window. It is null when there is no application or
        // main window.
        Title = Application.Current?.MainWindow?.Title;

        CommandBindings.Add(new CommandBinding(CloseCommand, (_, _) => Close()));
        CommandBindings.Add(new CommandBinding(MinimizeCommand, (_, _) => Minimize()));
        CommandBindings.Add(new CommandBinding(MaximizeCommand, (_, _) => Maximize()));
        CommandBindings.Add(new CommandBinding(RestoreCommand, (_, _) => Restore()));
    }

    /// <summary>
    /// Handles the application of templates and subscribes to necessary events.
    /// </summary>
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // A missing resource, or one that is not a double, keeps the 80 default.
        if (TryFindResource("Spacing20") is double value)
        {
            CompactModeLeftMargin = value;
        }

        // Checked only when the template is applied. Setting IsDraggingDisabled later does not
        // attach or detach the drag handler.
        if (!IsDraggingDisabled)
        {
            // Remove then add, so reapplying the template never subscribes twice.
            MouseLeftButtonDown -= Drag;
            MouseLeftButtonDown += Drag;
        }

        MouseDoubleClick -= DoubleClick;
        MouseDoubleClick += DoubleClick;

        // The owner is resolved on every template application and is null when the bar is not
        // hosted in a window.
        Owner = System.Windows.Window.GetWindow(this);
        if (Owner != null)
        {
            // A weak subscription, so the window does not keep this bar alive. Remove-then-add
            // prevents duplicate handlers.
            WeakEventManager<System.Windows.Window, EventArgs>.RemoveHandler(Owner, nameof(System.Windows.Window.StateChanged), OwnerOnStateChanged);
            WeakEventManager<System.Windows.Window, EventArgs>.AddHandler(Owner, nameof(System.Windows.Window.StateChanged), OwnerOnStateChanged);
        }
    }

    public void Close()
    {
        // The event is raised before closing, so handlers still see the window open.
        RaiseEvent(new RoutedEventArgs(CloseButtonClickedEvent));
        // The owner's own owner is focused first, so focus returns to it when the window closes.
        Owner?.Owner?.Focus();
        Owner?.Close();
    }

    private void OwnerOnStateChanged(object? sender, EventArgs e)
    {
        if (Owner != null)
        {
            // Keeps WindowState in sync when the window state changes outside the bar, such as
            // through a keyboard shortcut.
            WindowState = Owner.WindowState;
        }
    }

    private void DoubleClick(object sender, RoutedEventArgs e)
    {
        // Only double-clicks landing directly on the root element toggle the state, not clicks on
        // buttons or slot content.
        if (e.OriginalSource is FrameworkElement element && element.Name == RootElementName)
        {
            HandleDoubleClick();
        }
    }

    private void Drag(object sender, MouseButtonEventArgs e)
    {
        // DragMove needs the left button held down, so other buttons are ignored.
        if (e.ChangedButton != MouseButton.Left)
        {
            return;
        }

        try
        {
            // DragMove throws InvalidOperationException when the left button is no longer pressed.
            Owner?.DragMove();
        }
        catch (Exception)
        {
            // DragMove can throw here. Suppress it
        }
    }

    private void BackButtonOnClick()
    {
        // The event is raised even when BackCommand is null or cannot execute.
        RaiseEvent(new RoutedEventArgs(BackButtonClickedEvent));

        if (BackCommand?.CanExecute(null) ?? false)
        {
            BackCommand.Execute(null);
        }
    }

    private void Minimize()
    {
        if (Owner is not null)
        {
            Owner.WindowState = WindowState.Minimized;
        }

        // Set even without an owner, so the template still reflects the requested state.
        WindowState = WindowState.Minimized;
    }

    private void Maximize()
    {
        if (Owner is not null)
        {
            Owner.WindowState = WindowState.Maximized;
        }

        WindowState = WindowState.Maximized;
    }

    private void Restore()
    {
        if (Owner is not null)
        {
            Owner.WindowState = WindowState.Normal;
        }

        WindowState = WindowState.Normal;
    }

    private void HandleDoubleClick()
    {
        // Maximize only when both the bar and the owner are Normal. Any other case, including no
        // owner, restores.
        if (Owner is not null && WindowState == WindowState.Normal && Owner.WindowState == WindowState.Normal)
        {
            Maximize();
        }
        else
        {
            Restore();
        }
    }
}
