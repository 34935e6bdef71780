namespace BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

/// <summary>
/// UI element or notification event kinds being tracked.
/// </summary>
public enum ItemType
{
    Button,
    Switch,
    Slider,
    TextBox,
    Dropdown,
    TabOrScreenShown,
    TabOrScreenClicked,
    Hyperlink,
    NotificationShown,
    NotificationClosed,
    NotificationOpened,
    // Toast kinds of the Monitor (116) and Dark Web Monitor (119) notifications.
    PushNotification,
    PushActuallyPresented,
    DigitalFootprintNotificationClick,
    DigitalFootprintAlertNotification,
    Tray,
}
