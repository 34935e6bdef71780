using BrareVan.UI.Aurora.Controls.Notifications;

namespace BrareVan.LorbeRel.BrazeNotifications.Notifications;

/// <summary>
/// The slide-up banner as a message of the notification area.
/// </summary>
internal class SlideUpNotificationAreaMessage : INotificationMessage
{
    public string Id { get; set; } = null!;

    public object Content { get; set; } = null!;

    public TimeSpan? ExpirationTime { get; set; }

    public TimeSpan? GracePeriod { get; set; }

    public Action? OnClick { get; set; }

    public Action? OnClose { get; set; }

    public Action? OnShown { get; set; }

    public Action? OnCloseClick { get; set; }

    public bool IsClosable { get; set; } = true;

    public string AreaName { get; set; } = null!;

    public string CloseButtonAutomationName { get; set; } = string.Empty;
}
