/*
 * Wraps the configured pipe name in a credential envelope labeled NamedPipe, without an expiry,
 * and reads the current options snapshot on every call.
 */
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.Connection.Contracts;

public class NamedPipeCredentialsProvider : ICredentialsProvider<NamedPipeCredentials>
{
    private readonly IOptionsMonitor<NamedPipeOptions> _options;

    public NamedPipeCredentialsProvider(IOptionsMonitor<NamedPipeOptions> options)
    {
        _options = options ?? throw new ArgumentNullException(nameof(options));
    }

    public Task<AuthenticationCredentials<NamedPipeCredentials>> GetCredentials(CancellationToken cancellationToken = default)
    {
        // Reading CurrentValue here, rather than storing it in the constructor, lets a changed
        // pipe name take effect on the next call.
        var currentOptions = _options.CurrentValue;

        var authenticationCredentials = new AuthenticationCredentials<NamedPipeCredentials>
        {
            CredentialType = "NamedPipe",
            Credentials = new NamedPipeCredentials
            {
                PipeName = currentOptions.PipeName
            }
        };

        return Task.FromResult(authenticationCredentials);
    }

    public Task RefreshCredentials(CancellationToken cancellationToken = default)
    {
        // Nothing is cached, so there is nothing to refresh.
        return Task.CompletedTask;
    }
}
