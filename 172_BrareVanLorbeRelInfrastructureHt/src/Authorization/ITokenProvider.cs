/*
 * Supplies the current authorization token and tries to renew a given one, reporting the renewal
 * outcome as an ErrorType.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.State;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization;

public interface ITokenProvider
{
    Task<AuthorizationToken> Get(CancellationToken ct);
    Task<ErrorType> TryRenew(AuthorizationToken current, CancellationToken ct);
}
