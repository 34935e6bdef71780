/*
 * Generic envelope that pairs a credential payload with a type label and an optional expiry;
 * ToString shows only the type and expiry, never the payload itself.
 */
namespace BrareVan.LorbeRel.Connection.Contracts;

public class AuthenticationCredentials<TCredentials> : IAuthenticationCredentials
{

    public required TCredentials Credentials { get; init; }

    public DateTimeOffset? ExpiresAt { get; init; }

    public required string CredentialType { get; init; } = string.Empty;
    
    public override string ToString()
    {
        var expiresInfo = ExpiresAt.HasValue 
            ? $", Expires: {ExpiresAt.Value:yyyy-MM-dd HH:mm:ss}" 
            : string.Empty;
        
        return $"[{CredentialType} Credentials (masked){expiresInfo}]";
    }
}
