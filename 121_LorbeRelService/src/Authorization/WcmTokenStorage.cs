/*
 * Keeps the app's access token in the credential store under the name LorbeRel/AccessToken. After
 * startup it deletes any stored token and, when the feature flag allows, saves the token queried
 * from the app. After that, each AccessTokenInStorageUpdated event saves or deletes the token.
 * Credential failures are logged and reported as false, never thrown.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Liberation.CredentialManager.Credential;
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Events;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Queries;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Errors;
using LorbeRel.Service.Contracts.Models.Settings;

namespace LorbeRel.Service.Authorization;

public class WcmTokenStorage : IWcmTokenStorage, IDisposable, IAfterStartup
{
    private readonly ICredentialManager _credentialManager;
    private readonly ILogger<WcmTokenStorage> _logger;
    private readonly IEventTarget _events;
    private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig;
    private readonly IQuerySource _querySource;

    public WcmTokenStorage(
        ICredentialManager credentialManager,
        ILogger<WcmTokenStorage> logger,
        IEventTarget events,
        IOptionsMonitor<LorbeRelServiceFeatureConfig> serviceFeatureConfig,
        IQuerySource querySource)
    {
        _credentialManager = credentialManager;
        _logger = logger;
        _events = events;
        _serviceFeatureConfig = serviceFeatureConfig;
        _querySource = querySource;
        // The subscription lasts for the object's lifetime. Dispose removes the same method group,
        // which matches because delegates for one method on one instance compare equal.
        _events.Subscribe<AccessTokenInStorageUpdated>(HandleTokenUpdated);
    }

    public Task<bool> Save(string name, string? userName, string credential)
    {
        var res = _credentialManager.Save(name, userName, credential);
        // Only ErrorOperationFailed is logged and reported. Any other result except Ok also yields
        // false, but without a log entry.
        if (res.Result == CredentialOperationResultType.ErrorOperationFailed)
        {
            _logger.LogErrorReport(new CredentialManagerException($"Failed to save credential. Error code: {res.ExitCode}"), $"Failed to save credential {name}. Error code: {res.ExitCode}");
            return Task.FromResult(false);
        }

        return Task.FromResult(res.Result == CredentialOperationResultType.Ok);
    }

    public Task<bool> Delete(string name)
    {
        // Uses the same result mapping as Save: a failed operation is logged and gives false, Ok
        // gives true, and anything else gives false silently.
        var res = _credentialManager.Delete(name);
        if (res.Result == CredentialOperationResultType.ErrorOperationFailed)
        {
            var errorMsg = $"Failed to delete credential. Error code: {res.ExitCode}";
            _logger.LogErrorReport(new CredentialManagerException(errorMsg), errorMsg);
            return Task.FromResult(false);
        }

        return Task.FromResult(res.Result == CredentialOperationResultType.Ok);
    }
    
    public void Dispose()
    {
        _events.Unsubscribe<AccessTokenInStorageUpdated>(HandleTokenUpdated);
    }

    private async Task HandleTokenUpdated(AccessTokenInStorageUpdated args, CancellationToken ct)
    {
        _logger.LogInformation("Handling access token updated from credentials");
        // Deletes whenever the token is null or empty or the flag is off. Turning the flag off
        // therefore clears the stored token at the next update. The bool returned by Save or
        // Delete is ignored.
        if (!string.IsNullOrEmpty(args.AccessToken)
            && _serviceFeatureConfig.CurrentValue.IsAccessTokenStoringToWCMEnabled)
        {
            _logger.LogInformation("Storing access token to WCM");
            await Save("LorbeRel/AccessToken", null, args.AccessToken).ConfigureAwait(false);
        }
        else
        {
            _logger.LogInformation("Removing access token from WCM");
            await Delete("LorbeRel/AccessToken").ConfigureAwait(false);
        }
    }

    private async Task RefreshTokenInWcm()
    {
        try
        {
            _logger.LogInformation("Deleting old token from WCM");
            // The delete comes first, so if the query then fails or returns no token, nothing
            // stays stored.
            await Delete("LorbeRel/AccessToken").ConfigureAwait(false);

            _logger.LogInformation("Trying to fetch current token from app");
            // The query runs with CancellationToken.None, so it continues until it completes or
            // throws.
            var token = await _querySource.Query<GetCurrentToken, Token>(
                    new GetCurrentToken(),
                    err => err.LastException,
                    CancellationToken.None)
                .ConfigureAwait(false);

            if (_serviceFeatureConfig.CurrentValue.IsAccessTokenStoringToWCMEnabled)
            {
                if (!string.IsNullOrEmpty(token?.AccessToken))
                {
                    await Save("LorbeRel/AccessToken", null, token.AccessToken).ConfigureAwait(false);
                    _logger.LogInformation("Token from the app saved to WCM");
                }
            }
        }
        catch (PipeInvalidOperationException)
        {
            _logger.LogWarning("Failed to query token from app");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error while executing token query");
        }
    }

    public Task OnAfterStartup() => RefreshTokenInWcm();
}
