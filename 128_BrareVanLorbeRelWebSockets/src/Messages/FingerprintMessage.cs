/*
 * Outgoing reply serialized with the fixed event "fingerprint", the fingerprint value and the
 * request's reqId.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.WebSockets.Messages;

internal class FingerprintMessage
{
    public FingerprintMessage(string fingerprintValue, int reqId)
    {
        Value = fingerprintValue;
        ReqId = reqId;
    }

    [JsonPropertyName("event")]
    public string Event => "fingerprint";

    [JsonPropertyName("value")]
    public string Value { get; }
    
    [JsonPropertyName("reqId")]
    public int ReqId { get; }
}
