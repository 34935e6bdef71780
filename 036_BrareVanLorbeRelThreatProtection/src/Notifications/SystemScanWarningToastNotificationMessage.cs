using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Aurora.Controls.Notifications;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Notifications;

internal sealed class SystemScanWarningToastNotificationMessage(string id) : INotificationMessage
{
    /// <summary>
    /// One id per warning, so showing a warning again replaces its open toast.
    /// </summary>
    public string Id { get; set; } = id;

    /// <summary>
    /// The toast goes to the shared notification area unless the caller sets another area.
    /// </summary>
    public string AreaName { get; set; } = "CommonNotificationArea";
    public object? Content { get; set; }
    public bool IsClosable { get; set; } = true;

    /// <summary>
    /// Resolved once when the message is built, so the close button's name keeps the language that
    /// was active at that time.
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
