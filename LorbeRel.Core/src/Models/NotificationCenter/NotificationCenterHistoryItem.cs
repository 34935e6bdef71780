namespace LorbeRel.Core.Models.NotificationCenter;

/// <summary>
/// One received notification-center message as kept in the local history; DeliveryDate is the
/// UTC time it was first stored.
/// </summary>
public class NotificationCenterHistoryItem
{
    public NotificationCenterHistoryItem(Guid id, string notificationCenterPayload, string topic)
    {
        Id = id;
        NotificationCenterPayload = notificationCenterPayload;
        Topic = topic;
    }

    public Guid Id { get; set; }

    public string NotificationCenterPayload { get; set; }

    public string Topic { get; set; }

    public DateTime DeliveryDate { get; set; } = DateTime.UtcNow;

    public AckTrackTypes Tracked { get; set; } = AckTrackTypes.Delivered;
}
