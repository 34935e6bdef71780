/*
 * Hosts on-screen notifications inside a templated panel, caps how many are shown and closes them
 * after a timeout or a grace period following user interaction. Show builds a Notification,
 * records its options in a weak table, wires its events and then, under an async lock, adds it to
 * the PART_Items panel before starting an optional auto-close timer. Every timed close goes
 * through Delay, which cancels the notification's previous token before waiting, so a later timer
 * always replaces an earlier one. When a notification closes, its handler detaches every event,
 * removes it from the panel and runs the OnClose callback from its own stored options.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Accessibility;
using BrareVan.UI.Aurora.Controls.Extensions;
using BrareVan.UI.Aurora.Controls.Helpers;
using BrareVan.UI.Aurora.Controls.Notifications;
using WpfPanel = System.Windows.Controls.Panel;

namespace BrareVan.UI.Aurora.Controls.Controls.Notifications;

public class NotificationArea : Control, INotificationArea
{
    /// <summary>
    /// Defaults to the bottom-right corner.
    /// </summary>
    public static readonly DependencyProperty PositionProperty = DependencyProperty.Register("Position",
        typeof(NotificationPosition), typeof(NotificationArea), new PropertyMetadata(NotificationPosition.BottomRight));

    /// <summary>
    /// int.MaxValue effectively means no limit on visible notifications.
    /// </summary>
    public static readonly DependencyProperty MaxItemsProperty = DependencyProperty.Register("MaxItems", typeof(int),
        typeof(NotificationArea), new PropertyMetadata(int.MaxValue));

    /// <summary>
    /// The default delegate always returns true.
    /// </summary>
    public static readonly DependencyProperty CanShowProperty = DependencyProperty.Register("CanShow",
        typeof(Func<bool>),
        typeof(NotificationArea), new PropertyMetadata(new Func<bool>(() => true)));

    internal const string DefaultNotificationTypeName = "notification";

    /// <summary>
    /// Null here makes the automation peer report "notification".
    /// </summary>
    public static readonly DependencyProperty NotificationTypeNameProperty = DependencyProperty.Register(
        "NotificationTypeName",
        typeof(string), typeof(NotificationArea), new PropertyMetadata(null));

    private const string ItemsHostName = "PART_Items";
    private const int GracePeriodDefaultInSeconds = 8;

    /// <summary>
    /// Guards every change to _items, both from the async add path and the synchronous remove in
    /// OnNotificationClosed.
    /// </summary>
    private readonly AsyncLock _lock = new();

    /// <summary>
    /// Children of the PART_Items panel; stays null until a template supplies that panel.
    /// </summary>
    private System.Collections.IList? _items;
    /// <summary>
    /// Shared by all notifications in this area and overwritten on each add, so hover and focus
    /// grace periods use the most recently shown notification's value.
    /// </summary>
    private TimeSpan? _gracePeriod;
    /// <summary>
    /// Set on every Show; close, click and close-button callbacks come from the options stored
    /// per notification instead.
    /// </summary>
    private NotificationOptions? _options;
    /// <summary>
    /// Weak keys let closed notifications be collected along with their options. Add throws on a
    /// duplicate key, but each Show creates a new Notification, so keys never repeat.
    /// </summary>
    private readonly ConditionalWeakTable<Notification, NotificationOptions> _notificationOptions = new();

    static NotificationArea()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(NotificationArea),
            new FrameworkPropertyMetadata(typeof(NotificationArea)));
    }

    public NotificationArea()
    {
        // Registers the area with NotificationManager as soon as it is constructed.
        NotificationManager.AddArea(this);
    }

    public NotificationPosition Position
    {
        get => (NotificationPosition)GetValue(PositionProperty);
        set => SetValue(PositionProperty, value);
    }

    public int MaxItems
    {
        get => (int)GetValue(MaxItemsProperty);
        set => SetValue(MaxItemsProperty, value);
    }

    public Func<bool> CanShow
    {
        get => (Func<bool>)GetValue(CanShowProperty);
        set => SetValue(CanShowProperty, value);
    }

    public string NotificationTypeName
    {
        get => (string)GetValue(NotificationTypeNameProperty);
        set => SetValue(NotificationTypeNameProperty, value);
    }

    /// <summary>
    /// Exposes the element's x:Name as the area's identifier.
    /// </summary>
    public string AreaName => Name;

    public async Task Close(string id)
    {
        // Returns without effect if the template has not been applied yet.
        if (_items == null) return;

        // Only the first notification with a matching Id is closed.
        var notification = _items.OfType<Notification>()
            .FirstOrDefault(i => i.Id == id);

        if (notification != null)
        {
            // Cancelling first stops any pending auto-close or grace delay for this notification.
            notification.CloseCancelationToken.Cancel();
            await notification.Close(false);
        }
    }

    public async Task CloseAll()
    {
        if (_items == null || _items.Count == 0) return;

        // ToList takes a snapshot, because each close reaches OnNotificationClosed, which removes
        // items from _items while the loop runs.
        foreach (var notification in _items.OfType<Notification>().ToList())
        {
            notification.CloseCancelationToken.Cancel();
            await notification.Close(false);
        }
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        var itemsHost = GetTemplateChild(ItemsHostName) as WpfPanel;
        // Becomes null if PART_Items is missing or is not a Panel.
        _items = itemsHost?.Children;
    }

    public async Task<bool> Show(string id, object content, NotificationOptions? options)
    {
        if (!IsLoaded)
        {
            return false;
        }

        // _options must be set before SubscribeNotificationEvents, which reads it to decide
        // whether to hook clicks.
        var notification = CreateNotification(id, content, options);
        // Each notification keeps its own options for its callbacks.
        _options = options ?? new NotificationOptions();
        _notificationOptions.Add(notification, _options);

        SubscribeNotificationEvents(notification);

        var parentWindow = Window.GetWindow(this);
        // Events are already wired at this point, but the notification is only added once the area
        // sits in a window with a live presentation source.
        if (parentWindow == null || PresentationSource.FromVisual(parentWindow) == null)
        {
            return false;
        }

        return await MakeVisibleAndAutoClose(notification);
    }

    /// <summary>
    /// IsClosable defaults to true when no options are given. CloseButtonAutomationName is only
    /// overwritten when a value is supplied, so the Notification's own default otherwise remains.
    /// </summary>
    internal static Notification CreateNotification(string id, object content, NotificationOptions? options)
    {
        var notification = new Notification
        {
            Content = content,
            Id = id,
            IsClosable = options?.IsClosable ?? true
        };

        var closeButtonName = options?.CloseButtonAutomationName;
        if(closeButtonName is not null)
        {
            notification.CloseButtonAutomationName = closeButtonName;
        }

        return notification;
    }

    private void SubscribeNotificationEvents(Notification notification)
    {
        if (_options?.OnClick != null)
        {
            notification.MouseLeftButtonDown += OnMouseLeftButtonDown;
        }

        notification.NotificationClosed += OnNotificationClosed;
        notification.CloseButtonClicked += OnNotificationCloseButtonClicked;
        notification.MouseEnter += OnNotificationMouseEnter;
        notification.MouseLeave += OnNotificationMouseLeave;
        notification.GotKeyboardFocus += OnNotificationGotKeyboardFocus;
        notification.LostKeyboardFocus += OnNotificationLostKeyboardFocus;
    }

    private async Task<bool> MakeVisibleAndAutoClose(Notification notification)
    {
        using (await _lock.LockAsync())
        {
            if (_items != null)
            {
                // With MaxItems 3 and three notifications present, the new one is rejected and
                // Show returns false. When _items is null, nothing is added and scheduling still
                // continues.
                if (_items.OfType<Notification>().Count() < MaxItems)
                {
                    _items.Add(notification);
                }
                else
                {
                    return false;
                }
            }
        }

        _gracePeriod = _options?.GracePeriod ?? TimeSpan.FromSeconds(GracePeriodDefaultInSeconds);
        // A null or TimeSpan.MaxValue expiration keeps the notification open until closed by code
        // or by the user.
        if (_options?.ExpirationTime is null || _options.ExpirationTime == TimeSpan.MaxValue)
        {
            return true;
        }

        // Runs fire-and-forget, so Show returns as soon as the notification is visible.
        _ = BeginAutoClose(notification, _options);

        return true;
    }

    private static async Task BeginAutoClose(Notification notification, NotificationOptions options)
    {
        await Delay(options.ExpirationTime ?? TimeSpan.Zero, notification);
        await notification.Close(true);
    }

    private static async Task Delay(TimeSpan delayTimeSpan, Notification notification)
    {
        // Cancelling the old source ends any earlier pending delay. For example, with a 5 s
        // expiration, a pointer that leaves at 3 s cancels the auto-close and starts the default 8
        // s grace period, so the notification closes at about 11 s.
        notification.CloseCancelationToken.Cancel();
        notification.CloseCancelationToken = new CancellationTokenSource();
        await Task.Delay(delayTimeSpan, notification.CloseCancelationToken.Token);
    }

    private static RoutedEventHandler OnCloseInvoke(NotificationOptions options)
    {
        return (_, _) => options.OnClose?.Invoke();
    }

    private static RoutedEventHandler OnCloseButtonClickedInvoke(NotificationOptions options)
    {
        return (_, _) => options.OnCloseClick?.Invoke();
    }

    private void OnNotificationClosed(object sender, RoutedEventArgs routedEventArgs)
    {
        if (sender is not Notification notification)
        {
            return;
        }

        // Options can be absent if the notification was not created by Show.
        _notificationOptions.TryGetValue(notification, out var options);
        if (options != null)
        {
            notification.NotificationClosed -= OnCloseInvoke(options);
        }

        notification.MouseLeftButtonDown -= OnMouseLeftButtonDown;
        notification.NotificationClosed -= OnNotificationClosed;
        notification.CloseButtonClicked -= OnNotificationCloseButtonClicked;
        notification.MouseEnter -= OnNotificationMouseEnter;
        notification.MouseLeave -= OnNotificationMouseLeave;
        notification.GotKeyboardFocus -= OnNotificationGotKeyboardFocus;
        notification.LostKeyboardFocus -= OnNotificationLostKeyboardFocus;

        // Stops any delay still running for this notification, so it does not try to close it a
        // second time.
        notification.CloseCancelationToken.Cancel();

        using (_lock.Lock())
        {
            _items?.Remove(notification);
        }

        // OnClose runs only after the item has been removed from the panel.
        if (options?.OnClose != null)
        {
            OnCloseInvoke(options).Invoke(sender, routedEventArgs);
        }
    }

    private void OnNotificationMouseEnter(object sender, RoutedEventArgs routedEventArgs)
    {
        if (sender is not Notification notification)
        {
            return;
        }

        // Hovering marks the notification as not closable. Leaving starts a grace close through
        // DelayedNotificationClose.
        notification.CanClose = false;
    }

    private async void OnNotificationMouseLeave(object sender, RoutedEventArgs routedEventArgs)
    {
        try
        {
            if (sender is not Notification notification)
            {
                return;
            }

            // A later mouse leave or focus loss cancels this delay, and the resulting exception is
            // swallowed by the empty catch.
            await DelayedNotificationClose(notification);
        }
        catch
        {
        }
    }

    private void OnNotificationGotKeyboardFocus(object sender, RoutedEventArgs routedEventArgs)
    {
    }

    private async void OnNotificationLostKeyboardFocus(object sender, RoutedEventArgs routedEventArgs)
    {
        try
        {
            if (sender is not Notification notification)
            {
                return;
            }

            await DelayedNotificationClose(notification);
        }
        catch
        {
        }
    }

    private async Task DelayedNotificationClose(Notification notification)
    {
        // CanClose is set back to true before the wait, so the close that follows the grace period
        // is allowed.
        notification.CanClose = true;
        await Delay(_gracePeriod ?? TimeSpan.Zero, notification);
        await notification.Close(true);
    }

    /// <summary>
    /// Only attached when the options passed at Show had OnClick, but the callback is read again
    /// from the per-notification table.
    /// </summary>
    private async void OnMouseLeftButtonDown(object sender, EventArgs args)
    {
        try
        {
            if (sender is not Notification notification)
            {
                return;
            }

            if (!_notificationOptions.TryGetValue(notification, out var options) || options.OnClick == null)
            {
                return;
            }

            // After OnClick runs, the notification is marked closable and closed at once.
            options.OnClick();

            notification.CanClose = true;
            await notification.Close(false);
        }
        catch
        {
        }
    }

    private void OnNotificationCloseButtonClicked(object sender, RoutedEventArgs routedEventArgs)
    {
        if (sender is not Notification notification ||
            !_notificationOptions.TryGetValue(notification, out var options) || options.OnCloseClick == null)
        {
            return;
        }

        // Only forwards to the OnCloseClick callback; this handler does not close the notification
        // itself.
        OnCloseButtonClickedInvoke(options).Invoke(sender, routedEventArgs);
    }
}
