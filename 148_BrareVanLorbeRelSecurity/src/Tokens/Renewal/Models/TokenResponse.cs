/*
 * JSON body of a token renewal response, mapped from snake_case names. Fields absent from the JSON
 * keep their defaults: 0, the default DateTimeOffset and null strings.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.Tokens.Renewal.Models
{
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
}
