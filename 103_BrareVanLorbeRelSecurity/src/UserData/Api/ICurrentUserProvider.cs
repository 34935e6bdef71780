/*
 * Async fetch of the current user response, cancellable through the token.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.UserData.Models;

namespace BrareVan.LorbeRel.Security.UserData.Api;

internal interface ICurrentUserProvider
{
    Task<CurrentUserApiResponse> GetCurrentUser(CancellationToken ct);
}
