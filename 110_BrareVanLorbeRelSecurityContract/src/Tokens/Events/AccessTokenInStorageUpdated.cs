/*
 * Sealed record event carrying the access token string once storage changes.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Events;

public sealed record AccessTokenInStorageUpdated(
    string AccessToken)
    : TimestampedEvent
{
}
