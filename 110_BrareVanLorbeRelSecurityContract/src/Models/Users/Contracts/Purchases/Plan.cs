using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Purchases
{
    public class Plan
    {
        [JsonPropertyName("id")]
        public int? Id { get; set; }
        [JsonPropertyName("title")]
        public string? Title { get; set; }
    }
}
