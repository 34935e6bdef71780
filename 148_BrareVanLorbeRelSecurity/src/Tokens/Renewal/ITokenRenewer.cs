/*
 * Contract for renewing a given token cancellably, returning a TokenRenewalResult.
 */
using BrareVan.LorbeRel.Security.Contracts.Models;

namespace BrareVan.LorbeRel.Security.Tokens.Renewal;

internal interface ITokenRenewer
{
    Task<TokenRenewalResult> GetRenewed(Token token, CancellationToken ct);
}
