/*
 * Hands out a usable token. GetValidToken first asks the server whether the current token is
 * accepted and renews only when it is not. GetNewToken always renews, going through the throttled
 * service.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Exceptions;

namespace BrareVan.LorbeRel.Security.Tokens;

internal class ValidAccessTokenProvider : IValidAccessTokenProvider
{
    private readonly IThrottledTokenService _tokenService;
    private readonly ITokenValidator _tokenValidator;

    public ValidAccessTokenProvider(IThrottledTokenService tokenService, ITokenValidator tokenValidator)
    {
        _tokenService = tokenService;
        _tokenValidator = tokenValidator;
    }

    public Task<Token> GetValidToken(CancellationToken ct)
    {
        return GetToken(forceRenew: false, ct);
    }

    public Task<Token> GetNewToken(CancellationToken ct)
    {
        return GetToken(forceRenew: true, ct);
    }

    private async Task<Token> GetToken(bool forceRenew, CancellationToken ct)
    {
        if (!forceRenew)
        {
            // Exceptions from validation propagate, so no renewal is attempted when the check
            // itself fails.
            var isValid = await _tokenValidator.IsCurrentTokenValid(ct).ConfigureAwait(false);

            if (isValid)
            {
                return await _tokenService.GetCurrent(ct).ConfigureAwait(false);
            }
        }

        var current = await _tokenService.GetCurrent(ct).ConfigureAwait(false);
        // A call inside the throttle window throws TokenRenewalThrottledException here, before any
        // renewal request is made.
        var renewResult = await _tokenService.TryRenew(current, ct).ConfigureAwait(false);

        if (!renewResult.Success)
        {
            throw new TokenRenewalException("Token renewal failed due to invalid token");
        }

        // TryRenew returns only a status, so the renewed token is read back from the service.
        return await _tokenService.GetCurrent(ct).ConfigureAwait(false);
    }
}
