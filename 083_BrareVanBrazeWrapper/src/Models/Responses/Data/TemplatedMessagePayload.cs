/*
 * Envelope that puts a message's fields under data beside a type string, both starting as empty
 * values.
 */
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Models.Responses.Data
{
    internal record TemplatedMessagePayload
    {
        [JsonPropertyName("data")]
        public TemplatedMessageData Data { get; set; } = new TemplatedMessageData();

        [JsonPropertyName("type")]
        public string Type { get; set; } = string.Empty;
    }
}
