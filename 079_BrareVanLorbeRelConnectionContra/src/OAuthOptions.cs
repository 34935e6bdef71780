/*
 * Options for the Authentication:OAuth section: the token endpoint, client id and secret, optional
 * scopes, and how many seconds before expiry a cached token counts as stale.
 */
using System.ComponentModel.DataAnnotations;

namespace BrareVan.LorbeRel.Connection.Contracts;

public class OAuthOptions : BaseOptions
{
    public override string SectionName => "Authentication:OAuth";

    [Required(ErrorMessage = "Token endpoint is required")]
    [Url(ErrorMessage = "Token endpoint must be a valid URL")]
    public required string TokenEndpoint { get; set; } = string.Empty;

    [Required(ErrorMessage = "Client ID is required")]
    public required string ClientId { get; set; } = string.Empty;

    [Required(ErrorMessage = "Client secret is required")]
    [MinLength(16, ErrorMessage = "Client secret must be at least 16 characters")]
    public required string ClientSecret { get; set; } = string.Empty;

    public string[]? Scopes { get; set; }

    /// <summary>
    /// Allowed range is 0 to 300; a value of 0 keeps a token until its exact expiry time.
    /// </summary>
    [Range(0, 300, ErrorMessage = "Token buffer seconds must be between 0 and 300")]
    public int TokenBufferSeconds { get; set; } = 60;
}
