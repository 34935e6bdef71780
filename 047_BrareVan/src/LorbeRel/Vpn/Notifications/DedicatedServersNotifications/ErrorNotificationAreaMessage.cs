/*
 * Mutable notification message carrying an id, content, target area, optional timing, a closable
 * flag and callbacks. It is closable by default, and the close button's accessible name comes from
 * a translation key.
 */
using System;
using BrareVan.LorbeRel.Vpn.Notifications.Translations;
using BrareVan.UI.Aurora.Controls.Notifications;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Vpn.Notifications.DedicatedServersNotifications;

public class ErrorNotificationAreaMessage : INotificationMessage
{
    public string Id { get; set; }

    public object Content { get; set; }

    public string AreaName { get; set; } = string.Empty;

    /// <summary>
    /// Stays null unless a caller sets it; the session limit toast sets both timing values to
    /// TimeSpan.MaxValue.
    /// </summary>
    public TimeSpan? ExpirationTime { get; set; }

    public TimeSpan? GracePeriod { get; set; }

    public bool IsClosable { get; set; } = true;

    public string CloseButtonAutomationName { get; set; } =
        NotificationsTranslationKeys.NotificationCloseButtonAltText.GetEnumValue();

    public Action OnClick { get; set; }

    public Action OnClose { get; set; }

    public Action OnShown { get; set; }

    public Action OnCloseClick { get; set; }
}
