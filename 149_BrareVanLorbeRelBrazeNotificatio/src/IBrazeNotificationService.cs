/*
 * Declares the contract for showing slide-up, push and modal notifications, picked by argument
 * type, and for refreshing content cards asynchronously from a supplied collection.
 */
using BrareVan.LorbeRel.BrazeNotifications.Contracts.ModalNotification;

namespace BrareVan.LorbeRel.BrazeNotifications.Contracts;

public interface IBrazeNotificationService
{
    void Show(SlideUpNotificationData data);
    void Show(PushNotificationData data);
    Task RefreshContentCards(IEnumerable<ContentCardNotificationData> cards);
    void Show(ModalNotification.ModalNotification data);
}
