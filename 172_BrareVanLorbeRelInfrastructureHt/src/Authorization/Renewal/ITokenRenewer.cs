/*
 * Sends a token's renewal token to the server and returns the new token together with its error
 * type and status.
 */
using BrareVan.LorbeRel.Security.Contracts.Models;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Http.Authorization.Renewal;

internal interface ITokenRenewer
{
    Task<TokenRenewalResult> GetRenewed(Token token, CancellationToken ct);
}
