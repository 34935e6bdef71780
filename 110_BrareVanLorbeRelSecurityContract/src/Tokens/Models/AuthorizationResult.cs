/*
 * Wraps an authorization response; Success is true only for AuthorizationResponse.Success.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Models;

public readonly struct AuthorizationResult(AuthorizationResponse response)
{
    public AuthorizationResponse Response { get; } = response;
    public bool Success => Response == AuthorizationResponse.Success;
}
