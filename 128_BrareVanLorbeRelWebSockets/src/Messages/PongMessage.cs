/*
 * Reply to a ping, carrying the ping's reqId under the fixed event name "pong".
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.WebSockets.Messages;

internal class PongMessage
{
    public PongMessage(int reqId)
    {
        ReqId = reqId;
    }

    [JsonPropertyName("event")]
    public string Event => "pong";
    
    [JsonPropertyName("reqId")]
    public int ReqId { get; }
}
