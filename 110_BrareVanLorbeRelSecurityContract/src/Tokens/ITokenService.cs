/*
 * Reads the current token, which may be null, and attempts to renew a given token; both calls
 * accept a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens;

public interface ITokenService
{
    Task<Token?> GetCurrent(CancellationToken ct);
    Task<AuthorizationResult> TryRenew(Token current, CancellationToken ct);
}
