/*
 * Carries the login URL returned when a new OAuth flow starts.
 */
namespace BrareVan.LorbeRel.Security.OAuth.Models
{
    internal class OAuthLoginResponse
    {
        public string Url { get; set; }
    }
}
