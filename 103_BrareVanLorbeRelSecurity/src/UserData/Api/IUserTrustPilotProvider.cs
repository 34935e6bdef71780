/*
 * Async fetch of a TrustPilot link string, cancellable through the token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.UserData.Api;

internal interface IUserTrustPilotProvider
{
    Task<string> GetTrustPilotLink(CancellationToken ct);
}
