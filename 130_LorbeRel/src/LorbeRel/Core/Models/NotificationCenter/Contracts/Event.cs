/*
 * An event from the payload's data. Its "type" string is read through
 * InAppNotificationEventTypeConverter, and "attributes" may be absent and left null.
 */
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Notifications.Contracts.Converters;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public class Event
{
    [JsonPropertyName("type")]
    [JsonConverter(typeof(InAppNotificationEventTypeConverter))]
    public InAppNotificationEventType Type { get; set; }

    [JsonPropertyName("attributes")]
    public Attributes? Attributes { get; set; }
}
