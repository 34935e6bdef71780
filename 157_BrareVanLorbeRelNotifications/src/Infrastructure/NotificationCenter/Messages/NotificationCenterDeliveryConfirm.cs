/*
 * JSON delivery confirmation that carries only a message id, under message_id. Two confirmations
 * are equal and hash alike when their ids match.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.Messages;

public class NotificationCenterDeliveryConfirm
{
    [JsonPropertyName("message_id")]
    public string MessageId { get; set; }

    public NotificationCenterDeliveryConfirm(string messageId)
    {
        MessageId = messageId;
    }

    public override bool Equals(object? obj)
    {
        return MessageId == (obj as NotificationCenterDeliveryConfirm)?.MessageId;
    }

    public override int GetHashCode()
    {
        return MessageId.GetHashCode();
    }
}
