/*
 * Credentials expose a type label and an optional expiry time.
 */
namespace BrareVan.LorbeRel.Connection.Contracts;

public interface IAuthenticationCredentials
{
    string CredentialType { get; }
    DateTimeOffset? ExpiresAt { get; }
}
