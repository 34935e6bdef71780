/*
 * Stores and reads the user's session token: Save records access and renewal tokens with an
 * expiry, GetCurrentTokenAsync may return null, OverrideTokenAsync replaces the token with an
 * AccessToken, and RemoveTokenInfoAsync clears it.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication.Contracts;

namespace BrareVan.LorbeRel.Security.Contracts.Authentication;

public interface IUserTokenProvider
{
    /// <summary>
    /// Obsolete, and the attribute points callers to the Tokens.Events namespace; handlers receive
    /// a string argument.
    /// </summary>
    [Obsolete("Use BrareVan.LorbeRel.Security.Contracts.Tokens.Events")]
    event EventHandler<string>? TokenUpdated;

    Task<UserSessionToken?> GetCurrentTokenAsync();
    Task Save(string accessToken, string renewalToken, DateTimeOffset expirationDate);
    Task RemoveTokenInfoAsync();
    Task OverrideTokenAsync(AccessToken token);
    Task<bool> TryFetchRenewalToken();
}
