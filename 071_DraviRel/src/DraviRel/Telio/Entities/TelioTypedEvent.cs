/*
 * Envelope of a type tag and a body; the new() constraint lets Body start as a fresh instance, so
 * it is not null when the JSON omits body.
 */
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;

namespace DraviRel.Telio.Entities
{
    public class TelioTypedEvent<T>
        where T : new()
    {
        [JsonPropertyName("type")]
        public string Type { get; set; } = string.Empty;

        [JsonPropertyName("body")]
        public T Body { get; set; } = new();

        public override string ToString()
        {
            return this.ToJson();
        }
    }
}
