/*
 * Checks whether an OAuth access token can be obtained, fetches the current attempt's token,
 * stores it in the user token provider when the fetch succeeds, and reports the outcome as an
 * AuthenticationResult.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.OAuth;
using BrareVan.LorbeRel.Security.OAuth.Models;

namespace BrareVan.LorbeRel.Security.Authentication;

internal class AuthentificationResolver : IAuthentificationResolver
{
    private readonly IOAuthFlowHandler _oAuthFlowHandler;
    private readonly IUserTokenProvider _userTokenProvider;

    public AuthentificationResolver(IOAuthFlowHandler oAuthFlowHandler, IUserTokenProvider userTokenProvider)
    {
        _oAuthFlowHandler = oAuthFlowHandler;
        _userTokenProvider = userTokenProvider;
    }

    public async Task<AuthenticationResult> ResolveAuthentication()
    {
        // When no token can be fetched, returns NoTokenAvailable without calling
        // GetCurrentAttemptAccessToken.
        if (!_oAuthFlowHandler.CanGetAccessToken())
        {
            return new AuthenticationResult()
            {
                Success = false,
                ResultType = ApiResultType.NoTokenAvailable
            };
        }

        var accessToken = await ResolveAccessToken().ConfigureAwait(false);
        // A failed fetch maps to Failed; on success ResultType keeps its default value.
        return !accessToken.Success
            ? new AuthenticationResult()
            {
                Success = false,
                ResultType = ApiResultType.Failed
            }
            : new AuthenticationResult()
            {
                Success = true,
            };
    }

    private async Task<OAuthTokenApiResponse> ResolveAccessToken()
    {
        var tokenResponse = await _oAuthFlowHandler.GetCurrentAttemptAccessToken().ConfigureAwait(false);
        // The token is stored only on success, and AccessToken is treated as non-null then; the
        // response is returned unchanged in both cases.
        if (tokenResponse.Success)
        {
            await _userTokenProvider.OverrideTokenAsync(tokenResponse.AccessToken!).ConfigureAwait(false);
        }

        return tokenResponse;
    }
}
