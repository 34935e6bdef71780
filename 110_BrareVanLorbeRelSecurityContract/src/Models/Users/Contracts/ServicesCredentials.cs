using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;

/// <summary>
/// The VPN service credentials as the user-data API returns them (v1/users/services/credentials).
/// </summary>
public class ServicesCredentials
{
    [JsonPropertyName("username")]
    public string Username { get; set; } = string.Empty;
    [JsonPropertyName("password")]
    public string Password { get; set; } = string.Empty;
    [JsonPropertyName("valsalia_private_key")]
    public string? ValsaLiaPrivateKey { get; set; }
}
