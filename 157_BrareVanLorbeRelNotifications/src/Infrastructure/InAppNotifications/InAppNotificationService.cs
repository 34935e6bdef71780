using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.InAppNotifications;

/// <summary>
/// The signed-in user's in-app notifications, kept in the LiteDB repository. A new one is announced to the list, and
/// to the preview unless it skips the preview.
/// </summary>
public class InAppNotificationService(IInAppNotificationRepository repository, ICurrentUser currentUser, IEventFacade eventFacade) : IInAppNotificationService
{
    private int UserId => currentUser.User?.Id ?? 0;

    public InAppNotificationData[] GetNotifications() => repository.Get(new InAppNotificationDataFilter(UserId));

    public void AddNotification(InAppNotificationData inAppNotificationData)
    {
        inAppNotificationData.UserId = UserId;
        var added = repository.Insert(inAppNotificationData);
        eventFacade.PublishAndForget(new NewInAppNotificationAddedMessage(added));
        if (!added.SkipPreview)
        {
            eventFacade.PublishAndForget(new InAppNotificationPreviewRequestedMessage(added));
        }
    }

    public bool NewNotificationAvailable() => GetNotifications().Any(n => n.State == InAppNotificationState.New);

    public bool NewNotificationAvailableExceptProvided(InAppNotificationData providedNotificationData) =>
        GetNotifications().Any(n => n.State == InAppNotificationState.New && !n.EqualsById(providedNotificationData));

    public void UpdateNotification(InAppNotificationData inAppNotificationData) => repository.Update(inAppNotificationData);

    public InAppNotificationData GetNotification(string messageId) => repository.GetByMessageId(new InAppNotificationDataFilter(UserId, messageId));

    public void RemoveNotification(InAppNotificationData inAppNotificationData) => repository.DeleteById(inAppNotificationData.Id);

    public void DeleteMeshnetInvitationNotification(string inviteToken)
    {
        foreach (var notification in GetNotifications().Where(n => n.InAppNotificationType == InAppNotificationEventType.MeshnetInvitation
                     && n.AppNotification?.Actions?.FirstOrDefault()?.Parameters == inviteToken))
        {
            repository.DeleteById(notification.Id);
        }
    }
}
