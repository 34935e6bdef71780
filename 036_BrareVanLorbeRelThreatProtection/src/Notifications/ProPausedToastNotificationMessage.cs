/*
 * Describes a closable toast shown in the common notification area, with a fixed default Id.
 * Content, callbacks, expiration and grace period start as null for the caller to set.
 */
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Aurora.Controls.Notifications;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Notifications;

internal sealed class ProPausedToastNotificationMessage : INotificationMessage
{
    /// <summary>
    /// Same string as the default Id, so other code can refer to this toast without an instance.
    /// </summary>
    public const string MessageId = "ProHeroBannerPausedToast";
    public string Id { get; set; } = MessageId;

    public string AreaName { get; set; } = "CommonNotificationArea";
    public object? Content { get; set; }
    public bool IsClosable { get; set; } = true;

    /// <summary>
    /// Resolved once, when the instance is created.
    /// </summary>
    public string CloseButtonAutomationName { get; set; } =
        ThreatProtectionTranslationKeys.NotificationCloseButtonAltText.GetEnumValue();

    public Action? OnClick { get; set; }
    public Action? OnClose { get; set; }
    public Action? OnShown { get; set; }
    public Action? OnCloseClick { get; set; }
    public TimeSpan? ExpirationTime { get; set; }
    public TimeSpan? GracePeriod { get; set; }
}
