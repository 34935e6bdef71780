using System;

namespace BrareVan.UI.Aurora.Controls.Notifications;

/// <summary>
/// Per-display settings of a toast: timing, close button and callbacks.
/// </summary>
public sealed class NotificationOptions
{
    public TimeSpan? ExpirationTime { get; set; }
    public TimeSpan? GracePeriod { get; set; }
    public bool IsClosable { get; set; } = true;
    public string? CloseButtonAutomationName { get; set; }
    public Action? OnClick { get; set; }
    public Action? OnClose { get; set; }
    public Action? OnCloseClick { get; set; }
}
