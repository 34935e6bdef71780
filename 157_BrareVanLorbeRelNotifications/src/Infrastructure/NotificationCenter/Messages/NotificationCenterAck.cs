/*
 * JSON acknowledgement for a message. It carries the message id and the track type as lowercase
 * text, for example AckTrackTypes.Cleared becomes "cleared". Equality and hashing compare both
 * fields by value.
 */
using System.Text.Json.Serialization;
using LorbeRel.Core.Models.NotificationCenter;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.Messages;

public class NotificationCenterAck
{
    [JsonPropertyName("message_id")]
    public string MessageId { get; set; }

    [JsonPropertyName("track_type")]
    public string TrackType { get; set; }

    public NotificationCenterAck(string messageId, AckTrackTypes trackType)
    {
        MessageId = messageId;
        TrackType = trackType.ToString().ToLower();
    }

    public override bool Equals(object? obj)
    {
        var item = obj as NotificationCenterAck;
        // When obj is null or of another type, the tuple compared against becomes (null, null).
        return (MessageId, TrackType) == (item?.MessageId, item?.TrackType);
    }

    public override int GetHashCode()
    {
        return (MessageId, TrackType).GetHashCode();
    }
}
