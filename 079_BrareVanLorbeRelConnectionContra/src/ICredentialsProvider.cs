/*
 * Supplies credentials of type TCredentials asynchronously and can refresh them; both calls accept
 * cancellation.
 */
namespace BrareVan.LorbeRel.Connection.Contracts;

public interface ICredentialsProvider<TCredentials>
{
    Task<AuthenticationCredentials<TCredentials>> GetCredentials(CancellationToken cancellationToken = default);

    Task RefreshCredentials(CancellationToken cancellationToken = default);
}
