/*
 * Fetches the current user asynchronously as a CurrentUserResult; the token defaults to
 * CancellationToken.None, so callers may omit it.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Authentication;

public interface IUserDataRetriever
{
    Task<CurrentUserResult> GetCurrentUser(CancellationToken ct = default);
}
