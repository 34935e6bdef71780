using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Contracts;

/// <summary>
/// One sent or received invitation as the meshnet API lists it.
/// </summary>
internal class MeshnetInvitationMap
{
    [JsonPropertyName("email")]
    public string Email { get; set; } = string.Empty;

    [JsonPropertyName("token")]
    public string Token { get; set; } = string.Empty;

    [JsonPropertyName("expires_at")]
    public string ExpiresAt { get; set; } = string.Empty;

    [JsonPropertyName("os")]
    public string Os { get; set; } = string.Empty;
}

/// <summary>
/// One of the user's registered machines as the meshnet API lists it.
/// </summary>
internal class MeshnetMachineListElement
{
    [JsonPropertyName("hardware_identifier")]
    public string HardwareIdentifier { get; set; } = string.Empty;
}
