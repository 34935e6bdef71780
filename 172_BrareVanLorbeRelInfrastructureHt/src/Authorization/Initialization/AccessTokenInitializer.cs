/*
 * Works out whether the caller is authorized from the current token, renewing it only when needed.
 * A valid token gives Ok, and a token without a usable renewal token gives NotAuthorized.
 * Otherwise TokenService.TryRenew decides the outcome.
 */
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization.Initialization;

internal class AccessTokenInitializer : IAccessTokenInitializer
{
    private readonly ITokenService _tokenService;

    public AccessTokenInitializer(ITokenService tokenService)
    {
        _tokenService = tokenService;
    }

    public async Task<AuthorizationResult> TryAuthorizing(CancellationToken ct)
    {
        var current = await _tokenService.GetCurrent(ct).ConfigureAwait(false);

        if (current.IsValid)
        {
            return new AuthorizationResult(AuthorizationResponse.Ok);
        }

        if (!current.IsRenewValid)
        {
            return new AuthorizationResult(AuthorizationResponse.NotAuthorized);
        }

        // For transient failures TokenService's renewal path throws rather than returning a
        // result. This catch turns every exception into TransientError, including cancellation, so
        // none escapes to the caller.
        try
        {
            return await _tokenService.TryRenew(current, ct).ConfigureAwait(false);
        }
        catch
        {
            return new AuthorizationResult(AuthorizationResponse.TransientError);
        }
    }
}
