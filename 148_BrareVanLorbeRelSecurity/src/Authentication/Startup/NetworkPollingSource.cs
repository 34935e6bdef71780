/*
 * Failure kinds, token validation or user data resolution, recorded as a network-polling source.
 */
namespace BrareVan.LorbeRel.Security.Authentication.Startup;

public enum NetworkPollingSource
{
    TokenValidationFailure,
    UserDataResolutionFailure
}
