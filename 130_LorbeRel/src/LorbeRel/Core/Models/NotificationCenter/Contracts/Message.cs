/*
 * One message, with an optional "notification" part and its "data" part.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public class Message
{
    [JsonPropertyName("notification")]
    public UserNotification? UserNotification { get; set; }

    [JsonPropertyName("data")]
    public Data Data { get; set; }
}
