/*
 * JSON shape of an issued token, mapping snake_case fields such as user_id and renew_token onto
 * properties through System.Text.Json.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication.Contracts;

public class AccessToken
{
    [JsonPropertyName("user_id")]
    public int UserId { get; set; }

    [JsonPropertyName("expires_at")]
    public DateTime ExpiresAt { get; set; }

    [JsonPropertyName("updated_at")]
    public DateTime UpdatedAt { get; set; }

    [JsonPropertyName("created_at")]
    public DateTime CreatedAt { get; set; }

    [JsonPropertyName("token")]
    public string? Token { get; set; }

    [JsonPropertyName("renew_token")]
    public string? RenewToken { get; set; }

    /// <summary>
    /// The public parameterless constructor lets the serializer create the object and then fill
    /// each settable property.
    /// </summary>
    public AccessToken()
    {
    }
}
