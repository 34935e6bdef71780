using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Aurora.Controls.Notifications;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Notifications;

/// <summary>
/// Toast shown after a feature disclaimer turns a feature on.
/// </summary>
internal sealed class ThreatProtectionFeaturePopupNotificationMessage : INotificationMessage
{
    public const string MessageId = "ThreatProtectionFeaturePopupNotification";
    public string Id { get; set; } = MessageId;
    public string AreaName { get; set; } = "CommonNotificationArea";
    public object? Content { get; set; }
    public bool IsClosable { get; set; } = true;

    public string CloseButtonAutomationName { get; set; } =
        ThreatProtectionTranslationKeys.NotificationCloseButtonAltText.GetEnumValue();

    public Action? OnClick { get; set; }
    public Action? OnClose { get; set; }
    public Action? OnShown { get; set; }
    public Action? OnCloseClick { get; set; }
    public TimeSpan? ExpirationTime { get; set; }
    public TimeSpan? GracePeriod { get; set; }
}
