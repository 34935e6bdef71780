/*
 * Contract for two async logout calls, each reporting success as a bool.
 */
namespace BrareVan.LorbeRel.Security.Authentication.Api;

internal interface ILogoutApiClient
{
    Task<bool> TryDeleteToken(CancellationToken cancellationToken);
    Task<bool> TryLogoutUser(CancellationToken cancellationToken);
}
