/*
 * Contract for normal and forced authorization attempts, each cancellable and returning an
 * AuthorizationResult.
 */
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;

namespace BrareVan.LorbeRel.Security.Tokens.Initialization;

internal interface IAccessTokenInitializer
{
    Task<AuthorizationResult> TryAuthorize(CancellationToken ct);

    Task<AuthorizationResult> TryForceAuthorize(CancellationToken ct);
}
