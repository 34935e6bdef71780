/*
 * Declares UI analytics events, each returning a BridaLiaAnalyticsResult. Notification events take
 * a PopupType plus an item name and value. Item events also record the reference the item was
 * reached from and its UIItemType.
 */
using BrareVan.FendaTo.Core.Enums;

#nullable disable

namespace BrareVan.FendaTo.BridaLia.Interfaces;

public interface IBridaLiaUiEvents
{
    //  Notifications
    BridaLiaAnalyticsResult NotificationHidden(PopupType type, string itemName, string itemValue);
    BridaLiaAnalyticsResult NotificationOpened(PopupType type, string itemName, string itemValue);
    BridaLiaAnalyticsResult NotificationShowed(PopupType type, string itemName, string itemValue);

    // UI item events
    BridaLiaAnalyticsResult ItemClicked(string fromReference, string itemName, UIItemType itemType, string itemValue);
    /// <summary>
    /// Shares its exact signature with ItemClicked and ItemShown, so the interaction kind comes
    /// only from the method name.
    /// </summary>
    BridaLiaAnalyticsResult ItemHovered(string fromReference, string itemName, UIItemType itemType, string itemValue);
    BridaLiaAnalyticsResult ItemShown(string fromReference, string itemName, UIItemType itemType, string itemValue);
}
