/*
 * JSON body of the login-start response; both fields may be absent, and OAuthFlowHandler stores
 * Attempt only when it is non-null.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.OAuth.Models.Contracts
{
    internal class LoginContract
    {
        [JsonPropertyName("redirect_uri")]
        public string? RedirectUri { get; set; }
        [JsonPropertyName("attempt")]
        public string? Attempt { get; set; }
    }
}
