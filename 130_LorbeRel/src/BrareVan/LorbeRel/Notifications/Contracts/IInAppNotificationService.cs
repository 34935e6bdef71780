/*
 * Declares the contract for storing in-app notification data: list, add, update, look up by
 * message id, remove, and ask whether a new one is available. It also declares deleting a meshnet
 * invitation by its invite token.
 */
namespace BrareVan.LorbeRel.Notifications.Contracts;

public interface IInAppNotificationService
{
    InAppNotificationData[] GetNotifications();

    void AddNotification(InAppNotificationData inAppNotificationData);

    bool NewNotificationAvailable();

    bool NewNotificationAvailableExceptProvided(InAppNotificationData providedNotificationData);

    void UpdateNotification(InAppNotificationData inAppNotificationData);

    InAppNotificationData GetNotification(string messageId);

    void RemoveNotification(InAppNotificationData inAppNotificationData);

    void DeleteMeshnetInvitationNotification(string inviteToken);
}
