/*
 * Holds the extra details attached to a transfer event; System.Text.Json attributes map each
 * property to a snake_case key such as file_id or by_peer.
 */
using System.Text.Json.Serialization;

namespace BrareVan.MelranexDrop.Core.MelranexDropEvents
{
    public record struct MelranexDropEventAdditionalData
    {
        [JsonPropertyName("file_id")]
        public string FileId { get; set; }

        [JsonPropertyName("status")]
        public int Status { get; set; }

        [JsonPropertyName("by_peer")]
        public bool ByPeer { get; set; }

        [JsonPropertyName("path")]
        public string Path { get; set; }
    }
}
