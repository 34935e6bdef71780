/*
 * Supplies basic-auth credentials by copying the username and password from the current options
 * snapshot into a new envelope on every call, labeled Basic and without an expiry.
 */
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.Connection.Contracts;

public class BasicAuthCredentialsProvider : ICredentialsProvider<BasicAuthCredentials>
{
    private readonly IOptionsMonitor<BasicAuthOptions> _options;

    public BasicAuthCredentialsProvider(
        IOptionsMonitor<BasicAuthOptions> options)
    {
        _options = options ?? throw new ArgumentNullException(nameof(options));
    }

    public Task<AuthenticationCredentials<BasicAuthCredentials>> GetCredentials(CancellationToken cancellationToken = default)
    {
        // CurrentValue is read on each call, so a configuration reload shows up on the next
        // request without recreating the provider.
        var currentOptions = _options.CurrentValue;

        var authenticationCredentials = new AuthenticationCredentials<BasicAuthCredentials>
        {
            CredentialType = "Basic",
            Credentials = new BasicAuthCredentials
            {
                Username = currentOptions.Username,
                Password = currentOptions.Password
            }
        };

        // Completes synchronously, and the cancellation token is never consulted.
        return Task.FromResult(authenticationCredentials);
    }

    public Task RefreshCredentials(CancellationToken cancellationToken = default)
    {
        // Basic auth credentials don't expire, so refresh is a no-op
        return Task.CompletedTask;
    }
}
