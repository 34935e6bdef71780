/*
 * Incoming ping; only reqId is filled from JSON, because Event has only a getter.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.WebSockets.Messages;

internal class PingMessage
{
    [JsonPropertyName("event")]
    public string Event => "ping";
    
    [JsonPropertyName("reqId")]
    public int ReqId { get; set; }
}
