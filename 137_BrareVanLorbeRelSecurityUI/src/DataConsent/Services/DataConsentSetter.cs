/*
 * Applies the user's privacy preferences: analytics consent takes effect locally at once, then a
 * SetDataConsent command is sent through the command source in the background. Sending retries on
 * pipe errors every 20 seconds under an overall 3-minute timeout, and a final failure is only
 * logged.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using Polly;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.Services;
internal class DataConsentSetter : IDataConsentSetter
{
    private readonly IAnalyticsConsentApplier _analyticsConsentApplier;
    private readonly ILogger<DataConsentSetter> _logger;
    private readonly ICommandSource _commandSource;
    private readonly AsyncPolicy _commandRetryPolicy;

    private static readonly TimeSpan _retryInterval = TimeSpan.FromSeconds(20);
    private static readonly TimeSpan _retryTimeout = TimeSpan.FromMinutes(3);

    public DataConsentSetter(IAnalyticsConsentApplier analyticsConsentApplier, ILogger<DataConsentSetter> logger, ICommandSource commandSource)
    {
        _analyticsConsentApplier = analyticsConsentApplier;
        _logger = logger;
        _commandSource = commandSource;

        // The timeout wraps the retry policy, so the 3 minutes cover all attempts and waits
        // together; at most nine 20-second waits fit, fewer when the commands themselves take
        // time.
        var timeoutPolicy = Policy.TimeoutAsync(_retryTimeout);

        var retryForeverPolicy =
            Policy.Handle<PipeException>()
                .WaitAndRetryForeverAsync(
                    _ => _retryInterval,
                    (_, retryAttempt, _) =>
                    {
                        _logger.LogWarning($"Retrying data consent save request, retry number: {retryAttempt}");
                    });
        _commandRetryPolicy = timeoutPolicy.WrapAsync(retryForeverPolicy);
    }

    /// <summary>
    /// Returns an already completed task without waiting for the save, so callers cannot observe
    /// whether it succeeded.
    /// </summary>
    public Task Set(PrivacyPreferences preferences, CancellationToken ct = default)
    {
        _analyticsConsentApplier.ApplyConsent(preferences.Consent);
        SavePrivacyPreferences(preferences, ct);
        return Task.CompletedTask;
    }

    private void SavePrivacyPreferences(PrivacyPreferences preferences, CancellationToken ct)
    {
        _logger.LogInformation("Sending request to save data consent");

        _ = Task.Run(async () =>
        {
            try
            {
                await _commandRetryPolicy.ExecuteAsync(innerToken =>
                    _commandSource.Command(new SetDataConsent(preferences), innerToken), ct);
            }
            catch (Exception e)
            {
                // Catches the timeout rejection and any non-pipe error, so the background task
                // does not end faulted and unobserved.
                _logger.LogError(e, "Failed to save data consent level");
            }
        }, ct);
    }
}
