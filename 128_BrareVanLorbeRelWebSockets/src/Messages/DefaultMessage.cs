/*
 * Envelope for reading the required "event" name; any other JSON properties land in
 * AdditionalProperties.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.WebSockets.Messages;

internal class DefaultMessage
{
    [JsonRequired]
    [JsonPropertyName("event")]
    public virtual string Event { get; set; }
    
    [JsonExtensionData]
    public Dictionary<string, JsonElement> AdditionalProperties { get; set; }
}
