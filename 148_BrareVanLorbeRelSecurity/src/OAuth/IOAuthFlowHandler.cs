/*
 * Adds to IRequireExchangeToken: create a login request, check whether an access token can be
 * fetched, and fetch it, with nullable results.
 */
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.OAuth.Models;

namespace BrareVan.LorbeRel.Security.OAuth;

internal interface IOAuthFlowHandler : IRequireExchangeToken
{
    Task<OAuthLoginApiResponse?> CreateNewLoginRequest(string? preferredFlow, string? redirectFlow);
    Task<OAuthTokenApiResponse?> GetCurrentAttemptAccessToken();
    bool CanGetAccessToken();
}
