using System.Threading;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using BrareVan.UI.Aurora.Controls.Controls.Notifications.Accessibility;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.UI.Aurora.Controls.Controls.Notifications;

[TemplatePart(Name = CloseButtonName, Type = typeof(Button))]
public class Notification : ContentControl
{
    private const string CloseButtonName = "PART_CloseButton";
    private TimeSpan _closingAnimationTime = TimeSpan.Zero;

    /// <summary>
    /// CanClose check to allow close notification.
    /// </summary>
    public bool CanClose { get; internal set; } = true;
    /// <summary>
    /// Cancelation token for closing notification.
    /// </summary>
    public CancellationTokenSource CloseCancelationToken { get; internal set; } = new CancellationTokenSource();

    /// <summary>
    /// CloseNotificationEvent to notify subscribers that the user tries to CloseNotificationEvent notification.
    /// </summary>
    public static readonly RoutedEvent NotificationCloseInvokedEvent = EventManager.RegisterRoutedEvent(
        nameof(NotificationCloseInvoked),
        RoutingStrategy.Bubble,
        typeof(RoutedEventHandler),
        typeof(Notification));
    /// <summary>
    /// NotificationClosed to notify subs that notification was closed.
    /// </summary>
    public static readonly RoutedEvent NotificationClosedEvent = EventManager.RegisterRoutedEvent(
        nameof(NotificationClosed),
        RoutingStrategy.Bubble,
        typeof(RoutedEventHandler),
        typeof(Notification));
    /// <summary>
    /// CloseButtonClicked notify subscribers that CloseNotificationEvent button was clicked. It is independent from CloseNotificationEvent event.
    /// </summary>
    public static readonly RoutedEvent CloseButtonClickedEvent = EventManager.RegisterRoutedEvent(
        nameof(CloseButtonClicked),
        RoutingStrategy.Bubble,
        typeof(RoutedEventHandler),
        typeof(Notification));

    /// <summary>
    /// IsClosable dependency property
    /// </summary>
    public static readonly DependencyProperty IsClosableProperty = DependencyProperty.Register(
        nameof(IsClosable),
        typeof(bool),
        typeof(Notification),
        new PropertyMetadata(true));

    /// <summary>
    /// CloseButtonAutomationName dependency property for accessibility
    /// </summary>
    public static readonly DependencyProperty CloseButtonAutomationNameProperty = DependencyProperty.Register(
        nameof(CloseButtonAutomationName),
        typeof(string),
        typeof(Notification),
        new PropertyMetadata("Close notification"));

    public Notification()
    {
        // The Loaded handler is attached weakly, so the subscription does not keep the
        // notification alive.
        WeakEventManager<Notification, RoutedEventArgs>.AddHandler(this, nameof(Loaded), OnLoaded);
    }

    static Notification()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(Notification),
            new FrameworkPropertyMetadata(typeof(Notification)));
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new NotificationAutomationPeer(this);
    }

    /// <summary>
    /// NotificationCloseInvoked to notify subscribers that the user tries to CloseNotificationEvent notification.
    /// </summary>
    public event RoutedEventHandler NotificationCloseInvoked
    {
        add => AddHandler(NotificationCloseInvokedEvent, value);
        remove => RemoveHandler(NotificationCloseInvokedEvent, value);
    }

    /// <summary>
    /// NotificationClosed to notify subscribers that the notification is closed.
    /// </summary>
    public event RoutedEventHandler NotificationClosed
    {
        add => AddHandler(NotificationClosedEvent, value);
        remove => RemoveHandler(NotificationClosedEvent, value);
    }

    /// <summary>
    /// CloseButtonClicked notify subscribers that CloseNotificationEvent button was clicked. It is independent from CloseNotificationEvent event.
    /// </summary>
    public event RoutedEventHandler CloseButtonClicked
    {
        add => AddHandler(CloseButtonClickedEvent, value);
        remove => RemoveHandler(CloseButtonClickedEvent, value);
    }

    /// <summary>
    /// Gets or sets IsClosable property
    /// </summary>
    public bool IsClosable
    {
        get => (bool)GetValue(IsClosableProperty);
        set => SetValue(IsClosableProperty, value);
    }

    /// <summary>
    /// Gets or sets CloseButtonAutomationName property
    /// </summary>
    public string CloseButtonAutomationName
    {
        get => (string)GetValue(CloseButtonAutomationNameProperty);
        set => SetValue(CloseButtonAutomationNameProperty, value);
    }

    /// <summary>
    /// IsClosing indicates when notification is CloseNotificationEvent.
    /// </summary>
    public bool IsClosing { get; private set; }

    public string? Id { get; set; }

    /// <inheritdoc />
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        if (GetTemplateChild(CloseButtonName) is Button closeButton)
        {
            closeButton.Click += OnCloseButtonOnClick;
        }

        // The close delay is the longest storyboard started by the NotificationCloseInvoked
        // trigger. A storyboard's own Duration caps the longest child plus BeginTime. For example,
        // a child of 300 ms with BeginTime 100 ms gives 400 ms. With no matching trigger the delay
        // is 0.
        _closingAnimationTime = new TimeSpan(Template.Triggers.OfType<EventTrigger>()
            .FirstOrDefault(t => t.RoutedEvent == NotificationCloseInvokedEvent)?
            .Actions.OfType<BeginStoryboard>()
            .Select(a => a.Storyboard)
            .Max(s =>
                Math.Min(
                    (s.Duration.HasTimeSpan ? s.Duration.TimeSpan + (s.BeginTime ?? TimeSpan.Zero) : TimeSpan.MaxValue).Ticks,
                    s.Children.Select(ch =>
                        (ch.Duration.HasTimeSpan ? ch.Duration.TimeSpan : TimeSpan.Zero) +
                        (s.BeginTime ?? TimeSpan.Zero))
                        .Max()
                        .Ticks))
            ?? 0);
    }

    /// <summary>
    /// IsClosing makes the close run only once. An auto-close is skipped while CanClose is false,
    /// but a manual close still goes ahead.
    /// </summary>
    public async Task Close(bool isAutoClose = false)
    {
        if (IsClosing || (!CanClose && isAutoClose))
        {
            return;
        }

        IsClosing = true;

        RaiseEvent(new RoutedEventArgs(NotificationCloseInvokedEvent));

        // NotificationClosed is held back until the closing animation has had time to play.
        await Task.Delay(_closingAnimationTime);

        RaiseEvent(new RoutedEventArgs(NotificationClosedEvent));
    }

    /// <summary>
    /// GetCloseOnClick to Check whether the CloseNotificationEvent button was pressed.
    /// </summary>
    public static bool GetCloseOnClick(DependencyObject obj)
    {
        return (bool)obj.GetValue(CloseOnClickProperty);
    }

    /// <summary>
    /// SetCloseOnClick to CloseNotificationEvent button when pressed
    /// </summary>
    public static void SetCloseOnClick(DependencyObject obj, bool value)
    {
        obj.SetValue(CloseOnClickProperty, value);
    }

    /// <summary>
    /// CloseOnClickProperty to register CloseNotificationEvent button click.
    /// </summary>
    public static readonly DependencyProperty CloseOnClickProperty = DependencyProperty.RegisterAttached(
        "CloseOnClickChanged",
        typeof(bool),
        typeof(Notification),
        new FrameworkPropertyMetadata(
            false,
            CloseOnClickChanged));

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        LiftContentTypeFromContent();
        // Focus is moved only when an automation peer exists, which is taken here as a sign that
        // assistive technology is watching.
        if (UIElementAutomationPeer.FromElement(this) != null)
        {
            Focus();
        }
    }

    private void LiftContentTypeFromContent()
    {
        // The first content type found among the descendants, other than Unknown, is copied onto
        // the notification itself.
        NotificationContentType contentType = this
            .FindChildren<DependencyObject>()
            .Select(NotificationExtensions.GetContentType)
            .FirstOrDefault(type => type != NotificationContentType.Unknown);

        NotificationExtensions.SetContentType(this, contentType);
    }

    private static void CloseOnClickChanged(
        DependencyObject dependencyObject,
        DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
        if (dependencyObject is not Button button)
        {
            return;
        }

        object? value = dependencyPropertyChangedEventArgs.NewValue;
        if (value is true)
        {
            // A handler is added each time the value becomes true. Setting it to false does not
            // remove the handler, so it keeps closing the notification.
            button.Click += (_, _) => { button.FindParent<Notification>()?.CloseFromButtonOnClick(); };
        }
    }

    /// <summary>
    /// Handles the close button click and closes the notification.
    /// </summary>
    private async void OnCloseButtonOnClick(object sender, RoutedEventArgs args)
    {
        // The method is async void, so any exception is swallowed here rather than reaching the
        // dispatcher.
        try
        {
            if (sender is not Button button)
            {
                return;
            }

            // The handler detaches itself, so repeated clicks on the same button cannot start
            // another close.
            button.Click -= OnCloseButtonOnClick;

            // A button click always allows the notification to close, whatever CanClose was set
            // to.
            CanClose = true;

            await CloseFromButtonOnClick();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Close notification by closeButton click event.
    /// </summary>
    private async Task CloseFromButtonOnClick()
    {
        RaiseEvent(new RoutedEventArgs(CloseButtonClickedEvent));
        await Close();
    }
}
