/*
 * City-level region entry: the JSON key name fills City, alongside an id and an identifier string.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Connection.ServerListPayload
{
    public sealed class ServerRegion
    {
        [JsonPropertyName("name")]
        public string? City { get; set; }
        public int Id { get; set; }
        public string? Identifier { get; set; }
    }
}
