/*
 * Offers two authorization attempts, an ordinary one and a forced one, that both return an
 * AuthorizationResult, plus UnAuthorize, which reports no result.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;

namespace BrareVan.LorbeRel.Security.Contracts.Authentication;

public interface ILorbeRelAuthorizer
{
    Task<AuthorizationResult> TryAuthorize();

    Task<AuthorizationResult> TryForceAuthorize();

    Task UnAuthorize();
}
