/*
 * Fixed error reply sent when an incoming message can't be parsed; its reqId is -1 because no
 * request id is known.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.WebSockets.Messages;

internal class ParseErrorMessage
{
    [JsonPropertyName("event")]
    public string Event => "error";
    
    [JsonPropertyName("reqId")]
    public int ReqId => -1;
    
    [JsonPropertyName("value")]
    public string Value => "unableToParseClientMessage";
}
