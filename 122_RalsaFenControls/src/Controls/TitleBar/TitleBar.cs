/*
 * Implements a window title bar whose template supplies named close, minimize, maximize, restore
 * and back buttons. OnApplyTemplate looks up the hosting window and keeps it in Owner when it is a
 * MelranexWindow. It then wires the template buttons to handlers and derives the corner radii of
 * the back and close buttons. The state handlers change both the owner window's state and this
 * control's WindowState property, and the owner's StateChanged event copies later changes back, so
 * template triggers can follow WindowState. Close and back clicks are also raised as bubbling
 * routed events for parent elements.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using RalsaFen.Controls.Controls.Accessibility;
using RalsaFen.Controls.Controls.Buttons;
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Controls.TitleBar.Accessibility;
using RalsaFen.Controls.Controls.Window;
using RalsaFen.Controls.Helpers;
using Window = System.Windows.Window;

namespace RalsaFen.Controls.Controls.TitleBar;

public sealed class TitleBar : Control
{
    /// <summary>
    /// These are the template part names looked up in OnApplyTemplate; only the close button must
    /// exist, and the others are wired only when present.
    /// </summary>
    private const string CloseButton = nameof(CloseButton);
    private const string MinimizeButton = nameof(MinimizeButton);
    private const string MaximizeButton = nameof(MaximizeButton);
    private const string RestoreButton = nameof(RestoreButton);
    private const string BackButtonName = "BackButton";

    /// <summary>
    /// Only the default CloseMaximizeRestoreMinimize layout lets a double-click maximize or restore
    /// the window.
    /// </summary>
    public static readonly DependencyProperty TitleBarButtonsLayoutProperty =
        DependencyProperty.Register(nameof(TitleBarButtonsLayout), typeof(TitleBarButtonsLayout),   typeof(TitleBar), new PropertyMetadata(TitleBarButtonsLayout.CloseMaximizeRestoreMinimize));

    public static readonly DependencyProperty WindowStateProperty =
        DependencyProperty.Register(nameof(WindowState),            typeof(WindowState),          typeof(TitleBar), new PropertyMetadata(WindowState.Normal));

    public static readonly DependencyProperty IsDraggingDisabledProperty =
        DependencyProperty.Register(nameof(IsDraggingDisabled),     typeof(bool),                 typeof(TitleBar), new PropertyMetadata(false));

    public static readonly DependencyProperty IsBackButtonVisibleInternalProperty =
        DependencyProperty.Register(nameof(IsBackButtonVisibleInternal), typeof(bool),            typeof(TitleBar), new PropertyMetadata(false));

    /// <summary>
    /// Both routed events bubble from this control. CloseButtonClicked is raised before the owner
    /// window closes, and BackButtonClicked is the back button's only effect.
    /// </summary>
    private static readonly RoutedEvent BackButtonClickedEvent =
        EventManager.RegisterRoutedEvent(nameof(BackButtonClicked),   RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TitleBar));

    private static readonly RoutedEvent CloseButtonClickedEvent =
        EventManager.RegisterRoutedEvent(nameof(CloseButtonClicked),  RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TitleBar));

    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(nameof(Title),                  typeof(string),               typeof(TitleBar), new PropertyMetadata(null));

    public static readonly DependencyProperty IconTypeProperty =
        DependencyProperty.Register(nameof(IconType),               typeof(IconTypes),            typeof(TitleBar), new PropertyMetadata(IconTypes.Custom));

    public static readonly DependencyProperty OuterCornerRadiusProperty =
        DependencyProperty.Register(nameof(OuterCornerRadius),      typeof(CornerRadius),         typeof(TitleBar), new PropertyMetadata(new CornerRadius()));

    public static readonly DependencyProperty CustomContentProperty =
        DependencyProperty.Register(nameof(CustomContent),          typeof(object),               typeof(TitleBar), new PropertyMetadata(null));

    /// <summary>
    /// Both radii are set in OnApplyTemplate from OuterCornerRadius, so the outer buttons match the
    /// rounded top corners.
    /// </summary>
    internal static readonly DependencyProperty CloseButtonCornerRadiusProperty =
        DependencyProperty.Register(nameof(CloseButtonCornerRadius), typeof(CornerRadius),        typeof(TitleBar), new PropertyMetadata(new CornerRadius()));

    internal static readonly DependencyProperty BackButtonCornerRadiusProperty =
        DependencyProperty.Register(nameof(BackButtonCornerRadius), typeof(CornerRadius),         typeof(TitleBar), new PropertyMetadata(new CornerRadius()));

    static TitleBar()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(TitleBar), new FrameworkPropertyMetadata(typeof(TitleBar)));
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new TitleBarControlAutomationPeer(this);
    }

    /// <summary>
    /// Null until OnApplyTemplate runs, so every handler that acts on the window does nothing to it
    /// before then.
    /// </summary>
    private MelranexWindow? _owner;

    public TitleBar()
    {
        // This is a fallback title. It is replaced when an owning MelranexWindow with a usable
        // title is found in OnApplyTemplate.
        Title = Application.Current?.MainWindow?.Title;
        // This is subscribed in the constructor rather than in OnApplyTemplate, so double-clicks
        // are handled even before an owner is known; without one they fall back to Restore.
        MouseDoubleClick += DoubleClick;
    }

    public MelranexWindow? Owner
    {
        get => _owner;
        private set
        {
            _owner = value;
            // The window title replaces the current one only when it is non-null and is not just
            // the ToString() text of the window or of its DataContext. For example, if the
            // DataContext prints as "Main" and the title is "Main", the fallback title is kept.
            if (_owner is not null 
                && _owner.Title is not null
                && _owner.Title!=_owner.ToString()
                && _owner.Title != _owner.DataContext?.ToString())
            {
                Title = _owner.Title;
            }
        }
    }

    public event RoutedEventHandler BackButtonClicked
    {
        add => base.AddHandler(BackButtonClickedEvent, value);
        remove => base.RemoveHandler(BackButtonClickedEvent, value);
    }

    public event RoutedEventHandler CloseButtonClicked
    {
        add => base.AddHandler(CloseButtonClickedEvent, value);
        remove => base.RemoveHandler(CloseButtonClickedEvent, value);
    }

    public bool IsBackButtonVisibleInternal
    {
        get => (bool)GetValue(IsBackButtonVisibleInternalProperty);
        set => SetValue(IsBackButtonVisibleInternalProperty, value);
    }

    public string? Title
    {
        get => (string?)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public IconTypes IconType
    {
        get => (IconTypes)GetValue(IconTypeProperty);
        set => SetValue(IconTypeProperty, value);
    }

    public TitleBarButtonsLayout TitleBarButtonsLayout
    {
        get => (TitleBarButtonsLayout)GetValue(TitleBarButtonsLayoutProperty);
        set => SetValue(TitleBarButtonsLayoutProperty, value);
    }

    public WindowState WindowState
    {
        get => (WindowState)GetValue(WindowStateProperty);
        set => SetValue(WindowStateProperty, value);
    }

    public CornerRadius OuterCornerRadius
    {
        get => (CornerRadius)GetValue(OuterCornerRadiusProperty);
        set => SetValue(OuterCornerRadiusProperty, value);
    }

    public object? CustomContent
    {
        get => GetValue(CustomContentProperty);
        set => SetValue(CustomContentProperty, value);
    }

    internal CornerRadius BackButtonCornerRadius
    {
        get => (CornerRadius)GetValue(BackButtonCornerRadiusProperty);
        set => SetValue(BackButtonCornerRadiusProperty, value);
    }

    internal CornerRadius CloseButtonCornerRadius
    {
        get => (CornerRadius)GetValue(CloseButtonCornerRadiusProperty);
        set => SetValue(CloseButtonCornerRadiusProperty, value);
    }

    public bool IsDraggingDisabled
    {
        get => (bool)GetValue(IsDraggingDisabledProperty);
        set => SetValue(IsDraggingDisabledProperty, value);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // IsDraggingDisabled is read only here, so changing it after the template is applied
        // neither adds nor removes the drag handler.
        if (!IsDraggingDisabled)
        {
            MouseLeftButtonDown += Drag;
        }
        // Owner is set only when the hosting window is a MelranexWindow. In any other window the
        // buttons change only this control's WindowState property.
        if (System.Windows.Window.GetWindow(this) is MelranexWindow window)
        {
            Owner = window;
        }

        // This subscription keeps WindowState in step when the window's state changes by means
        // other than these buttons.
        if (Owner is not null)
        {
            Owner.StateChanged += OwnerOnStateChanged;
        }

        // The close button is required and goes through Guard.ThrowIfComponentNull. A missing
        // minimize, restore, maximize or back button is simply skipped.
        var closeButton = Template.FindName(CloseButton, this) as IconButton;
        Guard.ThrowIfComponentNull(closeButton, CloseButton);
        closeButton.Click += Close;

        if (Template.FindName(MinimizeButton, this) is IconButton minimizeButton)
        {
            minimizeButton.Click += Minimize;
        }
        if (Template.FindName(RestoreButton, this) is IconButton restoreButton)
        {
            restoreButton.Click += Restore;
        }
        if (Template.FindName(MaximizeButton, this) is IconButton maximizeButton)
        {
            maximizeButton.Click += Maximize;
        }

        if (Template.FindName(BackButtonName, this) is IconButton backButton)
        {
            backButton.Click += BackButtonOnClick;
        }

        // Only the top corners are carried over. With OuterCornerRadius (8,8,0,0), the back button
        // gets (8,0,0,0) and the close button gets (0,8,0,0); both are computed once per template
        // application.
        BackButtonCornerRadius  = new CornerRadius(OuterCornerRadius.TopLeft,  0,                   0, 0);
        CloseButtonCornerRadius = new CornerRadius(0,                          OuterCornerRadius.TopRight, 0, 0);
    }

    /// <summary>
    /// The routed event is raised first. Focus then moves to the window's own owner before the
    /// window closes, so it returns to the parent window; with no Owner, only the event is raised.
    /// </summary>
    public void Close(object sender, RoutedEventArgs e)
    {
        RaiseEvent(new RoutedEventArgs(CloseButtonClickedEvent));

        Owner?.Owner?.Focus();
        Owner?.Close();
    }

    /// <summary>
    /// Mirrors the owner's new state into WindowState so that bindings and triggers on this control
    /// follow changes made outside it.
    /// </summary>
    private void OwnerOnStateChanged(object? sender, EventArgs e)
    {
        if (Owner is not null)
        {
            WindowState = Owner.WindowState;
        }
    }

    private void BackButtonOnClick(object sender, RoutedEventArgs e)
    {
        RaiseEvent(new RoutedEventArgs(BackButtonClickedEvent));
    }

    /// <summary>
    /// Other layouts ignore double-clicks entirely.
    /// </summary>
    private void DoubleClick(object sender, RoutedEventArgs e)
    {
        if (TitleBarButtonsLayout == TitleBarButtonsLayout.CloseMaximizeRestoreMinimize)
        {
            HandleDoubleClick();
        }
    }

    /// <summary>
    /// Only left-button presses start DragMove on the owner; with no owner, the press does nothing.
    /// </summary>
    private void Drag(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Left)
        {
            Owner?.DragMove();
        }
    }

    /// <summary>
    /// Each of the three state handlers sets the owner's state first and then this control's
    /// WindowState, so WindowState still changes when there is no owner.
    /// </summary>
    private void Minimize(object sender, RoutedEventArgs e)
    {
        if (Owner is not null)
        {
            Owner.WindowState = WindowState.Minimized;
        }

        WindowState = WindowState.Minimized;
    }

    private void Maximize(object sender, RoutedEventArgs e)
    {
        if (Owner is not null)
        {
            Owner.WindowState = WindowState.Maximized;
        }

        WindowState = WindowState.Maximized;
    }

    private void Restore(object sender, RoutedEventArgs e)
    {
        if (Owner is not null)
        {
            Owner.WindowState = WindowState.Normal;
        }

        WindowState = WindowState.Normal;
    }

    /// <summary>
    /// Maximizes only when an owner exists and both this control and the owner are Normal. Every
    /// other case restores, for example a maximized window, a mismatch between the two states, or
    /// no owner at all. Null event args are passed because the handlers never read them.
    /// </summary>
    private void HandleDoubleClick()
    {
        if (Owner is not null && WindowState == WindowState.Normal && Owner.WindowState == WindowState.Normal)
        {
            Maximize(this, null!);
        }
        else
        {
            Restore(this, null!);
        }
    }
}
