using System;
using BrareVan.UI.Aurora.Controls.Notifications;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Notifications.Views.InAppNotifications.PreviewNotifications;

// This is a placeholder for what aurora notification message is still to be implemented for the In-App notification alert popup
internal class PreviewNotificationAreaMessage : INotificationMessage
{
    public string Id { get; set; } = null!;

    /// <summary>
    /// Id and Content are non-null only by convention; callers must set both before showing the
    /// message.
    /// </summary>
    public object Content { get; set; } = null!;

    public TimeSpan? ExpirationTime { get; set; }

    public TimeSpan? GracePeriod { get; set; }

    public Action? OnClick { get; set; }

    public Action? OnClose { get; set; }

    public Action? OnShown { get; set; }

    public Action? OnCloseClick { get; set; }

    public bool IsClosable { get; set; }

    /// <summary>
    /// Must equal the area name used by PreviewNotificationsHandler when closing all previews.
    /// </summary>
    public string AreaName { get; set; } = "AppNotificationsRightArea";

    public string CloseButtonAutomationName { get; set; } = TranslationKeys.GenericButtonClose.GetEnumValue();
}
