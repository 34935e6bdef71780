/*
 * Offers two token requests, GetValidToken and GetNewToken; each accepts a cancellation token and
 * may return null.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models;

namespace BrareVan.LorbeRel.Security.Contracts.Tokens;

public interface IValidAccessTokenProvider
{
    Task<Token?> GetValidToken(CancellationToken ct);
    Task<Token?> GetNewToken(CancellationToken ct);
}
