/*
 * Deserialization target for the trusted pass response, mapping the owner_id and token JSON
 * fields.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.TrustPass;

internal class TrustedPassToken
{
    [JsonPropertyName("owner_id")]
    public string OwnerId { get; set; } = null!;

    [JsonPropertyName("token")]
    public string Token { get; set; } = null!;
}
