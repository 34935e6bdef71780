/*
 * Immutable analytics item record compared by all four values.
 */
namespace BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

public readonly record struct NotificationAnalyticsEvent(
    ItemType AnalyticsItemType,
    string ItemName,
    string FromReference = "",
    object? Value = null);
