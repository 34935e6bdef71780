/*
 * Maps a JSON object's owner_id and token fields onto two required string properties.
 */
using System.Text.Json.Serialization;

#nullable disable
namespace BrareVan.LorbeRel.Products.Models
{
    internal class TrustedPassToken
    {
        [JsonPropertyName("owner_id")]
        public required string OwnerId { get; set; }

        [JsonPropertyName("token")]
        public required string Token { get; set; }
    }
}
