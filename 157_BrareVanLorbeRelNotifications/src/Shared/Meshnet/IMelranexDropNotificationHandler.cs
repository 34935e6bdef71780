using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface IMelranexDropNotificationHandler
{
    Task<IEnumerable<MelranexDropNotification>> GetPendingTransferNotifications();

    Task<IEnumerable<MelranexDropNotification>> GetFinishedTransferNotifications();
}
