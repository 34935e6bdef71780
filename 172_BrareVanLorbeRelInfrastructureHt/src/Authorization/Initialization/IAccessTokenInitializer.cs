/*
 * Entry point for establishing authorization: reports Ok, NotAuthorized, a renewal outcome or
 * TransientError based on the current token.
 */
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization.Initialization;

public interface IAccessTokenInitializer
{
    Task<AuthorizationResult> TryAuthorizing(CancellationToken ct);
}
