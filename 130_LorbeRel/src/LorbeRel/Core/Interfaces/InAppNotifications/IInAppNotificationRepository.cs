using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Core.Interfaces.InAppNotifications;

public interface IInAppNotificationRepository
{
    void Add(InAppNotificationData inAppNotificationData);

    InAppNotificationData Insert(InAppNotificationData inAppNotificationData);

    InAppNotificationData[] Get(InAppNotificationDataFilter filter);

    InAppNotificationData GetByMessageId(InAppNotificationDataFilter filter);

    void Update(InAppNotificationData notificationData);

    void DeleteById(Guid id);

    void DeleteAll();

    void DisposeDatabase();

    void DropObsoleteRows();
}
