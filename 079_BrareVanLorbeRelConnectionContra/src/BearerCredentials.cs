namespace BrareVan.LorbeRel.Connection.Contracts;

/// <summary>
/// Scopes are copied from the requested options, not from the token response.
/// </summary>
public class BearerCredentials {

    /// <summary>
    /// The access token value. This is the actual token string that will be used
    /// in Authorization headers or other authentication contexts.
    /// </summary>
    public required string AccessToken { get; init; }

    /// <summary>
    /// The token type, typically "Bearer".
    /// </summary>
    public required string TokenType { get; init; }

    /// <summary>
    /// The authorized scopes for this token, if applicable.
    /// </summary>
    public string[]? Scopes { get; init; }
}
