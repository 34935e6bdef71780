/*
 * Incoming fingerprint request; only reqId is filled on deserialization, because Event has only a
 * getter.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.WebSockets.Messages;

internal class RequestFingerprintMessage
{
    [JsonPropertyName("event")]
    public string Event => "requestFingerprint";
    
    [JsonPropertyName("reqId")]
    public int ReqId { get; set; }
}
