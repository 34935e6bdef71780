/*
 * JSON body of a token renewal response, bound by snake_case names; TokenRenewer builds a Token
 * from the token, renewal token and expiry.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization.Models;

internal class TokenResponse
{
    [JsonPropertyName("user_id")]
    public int UserId { get; set; }

    [JsonPropertyName("expires_at")]
    public DateTimeOffset ExpiresAt { get; set; }

    [JsonPropertyName("token")]
    public string Token { get; set; }

    [JsonPropertyName("renew_token")]
    public string RenewToken { get; set; }
}
