/*
 * Adapts the token service to the authorization token provider contract by copying access token,
 * renewal token and expiry between Token and AuthorizationToken in both directions. Renewal
 * outcomes are reduced to an ErrorType for the HTTP layer.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Security.Tokens.Renewal.Exceptions;

namespace BrareVan.LorbeRel.Security.Tokens;

public class HttpTokenProvider : ITokenProvider
{
    private readonly ITokenService _tokenService;

    public HttpTokenProvider(ITokenService tokenService)
    {
        _tokenService = tokenService;
    }

    public async Task<AuthorizationToken> Get(CancellationToken ct)
    {
        var token = await _tokenService.GetCurrent(ct).ConfigureAwait(false);
        return new AuthorizationToken(token.AccessToken, token.RenewalToken, token.ExpiresAt);
    }

    /// <summary>
    /// A renewal that returns without success maps to Unauthorized. A TokenRenewalHttpException
    /// hands back its own Error, and any other exception from the service propagates to the caller.
    /// </summary>
    public async Task<ErrorType> TryRenew(AuthorizationToken current, CancellationToken ct)
    {
        var token = new Token(current.AccessToken, current.RenewalToken, current.ExpiresAt);

        try
        {
            var result = await _tokenService.TryRenew(token, ct).ConfigureAwait(false);
            return result.Success ? ErrorType.NoError : ErrorType.Unauthorized;
        }
        catch (TokenRenewalHttpException exception)
        {
            return exception.Error;
        }
    }
}
