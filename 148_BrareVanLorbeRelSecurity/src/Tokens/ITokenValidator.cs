/*
 * Contract for asynchronously checking, with cancellation, whether the current token is valid.
 */
namespace BrareVan.LorbeRel.Security.Tokens;

internal interface ITokenValidator
{
    Task<bool> IsCurrentTokenValid(CancellationToken ct);
}
