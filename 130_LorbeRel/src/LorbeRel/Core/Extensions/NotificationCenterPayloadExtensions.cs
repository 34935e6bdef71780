using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Core.Extensions;

public static class NotificationCenterPayloadExtensions
{
    /// <summary>
    /// False when the payload carries no event.
    /// </summary>
    public static bool IsOfType(this NotificationCenterPayload? payload, InAppNotificationEventType type) =>
        payload?.Message?.Data?.Event?.Type == type;
}
