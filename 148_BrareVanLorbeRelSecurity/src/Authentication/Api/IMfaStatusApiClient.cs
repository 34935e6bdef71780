/*
 * Contract for asynchronously fetching a multi-factor authentication status, with no arguments.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Authentication.Api;

internal interface IMfaStatusApiClient
{
    Task<MultiFactorAuthenticationStatus> GetMultifactorAuthenticationStatus();
}
