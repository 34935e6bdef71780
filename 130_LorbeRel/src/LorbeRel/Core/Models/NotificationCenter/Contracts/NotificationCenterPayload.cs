/*
 * The top-level payload, whose "message" key holds the whole message.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public class NotificationCenterPayload
{
    [JsonPropertyName("message")]
    public Message Message { get; set; }
}
