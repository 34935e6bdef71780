/*
 * Contract for starting OAuth authentication from a challenge, then exchanging attempt id,
 * verifier and exchange token for a token.
 */
using BrareVan.LorbeRel.Security.OAuth.Models;

namespace BrareVan.LorbeRel.Security.Authentication.Api;

internal interface IOAuthApiClient
{
    Task<OAuthLoginApiResponse> StartAuthenticate(string? preferredFlow, string? redirectFlow, string challenge);
    Task<OAuthTokenApiResponse> GetToken(string attemptId, string verifier, string exchangeToken);
}
