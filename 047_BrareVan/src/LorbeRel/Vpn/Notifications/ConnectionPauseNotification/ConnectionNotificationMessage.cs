using System;
using BrareVan.UI.Aurora.Controls.Notifications;

namespace BrareVan.LorbeRel.Vpn.Notifications.ConnectionPauseNotification;

/// <summary>
/// A connection toast in a notification area; it has no close button.
/// </summary>
public class ConnectionNotificationMessage : INotificationMessage
{
    public string Id { get; set; } = string.Empty;

    public object Content { get; set; } = null!;

    public string AreaName { get; set; } = string.Empty;

    public TimeSpan? ExpirationTime { get; set; }

    public TimeSpan? GracePeriod { get; set; }

    public bool IsClosable { get; set; }

    public string CloseButtonAutomationName { get; set; } = string.Empty;

    public Action? OnClick { get; set; }

    public Action? OnClose { get; set; }

    public Action? OnShown { get; set; }

    public Action? OnCloseClick { get; set; }
}
