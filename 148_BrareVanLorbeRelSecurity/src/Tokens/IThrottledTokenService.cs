/*
 * Contract to read the current token, possibly null, and to try renewing a given token, both
 * cancellable.
 */
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;

namespace BrareVan.LorbeRel.Security.Tokens;

internal interface IThrottledTokenService
{
    Task<Token?> GetCurrent(CancellationToken ct);
    Task<AuthorizationResult> TryRenew(Token? current, CancellationToken ct);
}
