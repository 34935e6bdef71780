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
}
