using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.UserData.Api;

/// <summary>
/// The service API's answer to v1/users/trust-pilot.
/// </summary>
internal class TrustPilot
{
    [JsonPropertyName("link")]
    public string? Link { get; set; }
}
