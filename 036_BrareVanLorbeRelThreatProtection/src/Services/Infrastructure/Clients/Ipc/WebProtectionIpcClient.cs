/*
 * Exposes the web-protection service's operations to the UI as async methods, each forwarding one
 * call over a named-pipe caller obtained once from pipe discovery. Every method goes through the
 * TpIpcTask or TpIpcFunc extension on that caller with one of two Polly retry policies built in
 * the constructor. The class keeps no per-call state; it shares only the caller, the logger and
 * the two policies across calls. Reads that return DTO arrays are converted to UI models with
 * ThreatProtectionMapper.MapArray once the awaited call completes. Start alone uses a policy that
 * also retries on an unsuccessful response, and every other call retries only on PipeException.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;
using Polly;
using Polly.Retry;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients.Ipc;

/// <summary>
/// Holds no mutable state after construction, so its methods can be called in any order; each one
/// maps to exactly one remote operation on IWebProtectionIpc.
/// </summary>
internal sealed class WebProtectionIpcClient : IWebProtectionIpcClient
{
    /// <summary>
    /// Passed into most TpIpcTask and TpIpcFunc calls; IsStarted and WasReferrersListUpdated use
    /// the overload without it.
    /// </summary>
    private readonly ILogger _log;
    /// <summary>
    /// Single pipe caller used by every method.
    /// </summary>
    private readonly IPipeCaller<IWebProtectionIpc> _client;
    /// <summary>
    /// Exception-only policy shared by all calls except Start.
    /// </summary>
    private readonly AsyncRetryPolicy _retryPolicy;
    /// <summary>
    /// Result-aware policy used only by Start, so a reply that arrives but is not Successful is
    /// treated like a transport failure.
    /// </summary>
    private readonly AsyncRetryPolicy<CommandResponseDto> _startWebProtectionRetryPolicy;

    public WebProtectionIpcClient(
        IOptions<ThreatProtectionServerIpcCallsSettings> settings,
        IPipeDiscovery pipeDiscovery,
        ILoggerFactory loggerFactory)
    {
        // The logger uses a fixed category string rather than the class type, so its output
        // appears under that shared category.
        _log = loggerFactory.CreateLogger("ThreatProtection");
        // Resolved once here. A caller that cannot be created therefore fails the constructor, not
        // an individual call.
        _client = pipeDiscovery.GetCaller<IWebProtectionIpc>();

        // Retries only when the call throws PipeException, waiting the same RetrySleep before each
        // retry. With RetryCount 3 and RetrySleep 500 ms, a failing call runs up to four times
        // with 500 ms gaps. A RetryCount of 0 means a single attempt, and a negative count makes
        // Polly throw here at construction.
        _retryPolicy = Policy
            .Handle<PipeException>()
            .WaitAndRetryAsync(settings.Value.RetryCount, _ => { return settings.Value.RetrySleep; });

        // Retries on PipeException or on any CommandResponseDto whose State is not Successful,
        // with waits growing as BaseRetryTimeoutSeconds raised to the attempt number (Polly counts
        // attempts from 1). With base 2 and RetryCount 3, the waits are 2, 4 and 8 seconds. A base
        // of 1 gives 1 second each time, and a base below 1 shrinks the waits. When the retries
        // run out on a non-successful reply, Polly returns that last reply instead of throwing.
        _startWebProtectionRetryPolicy = Policy
            .HandleResult<CommandResponseDto>(r => r.State != ResponseState.Successful)
            .Or<PipeException>()
            .WaitAndRetryAsync(
                settings.Value.RetryCount,
                retryAttempt => TimeSpan.FromSeconds(Math.Pow(settings.Value.BaseRetryTimeoutSeconds, retryAttempt)));
    }

    /// <summary>
    /// Uses the exception-only policy, so a reachable service that reports not-started is not
    /// retried.
    /// </summary>
    public Task<bool> IsStarted() => _client.TpIpcTask(_retryPolicy, c => c.GetState());

    /// <summary>
    /// The only method that gets the backoff policy. Because a non-successful reply is retried, a
    /// slow start can keep the caller waiting through every backoff interval before this task
    /// completes.
    /// </summary>
    public Task<bool> Start() => _client.TpIpcTask(_startWebProtectionRetryPolicy, c => c.Start(), _log);

    /// <summary>
    /// Stop gets no result-based retry, unlike Start; a non-successful reply goes straight to
    /// TpIpcTask.
    /// </summary>
    public Task<bool> Stop() => _client.TpIpcTask(_retryPolicy, c => c.Stop(), _log);

    /// <summary>
    /// Called without the logger, like IsStarted.
    /// </summary>
    public Task<bool> WasReferrersListUpdated() => _client.TpIpcTask(_retryPolicy, c => c.WasReferrersListUpdated());

    /// <summary>
    /// DateTime.MinValue, the earliest value the type can hold, is passed as the date argument. The
    /// empty ReferrerDto array given to TpIpcFunc has the reply's type, and MapArray converts
    /// whatever array comes back. ConfigureAwait(false) lets the mapping run off the caller's
    /// synchronization context.
    /// </summary>
    public async Task<ReferrerModel[]> GetReferrers() =>
        ThreatProtectionMapper.MapArray(await _client
            .TpIpcFunc(_retryPolicy, c => c.GetReferrers(DateTime.MinValue), Array.Empty<ReferrerDto>(), _log)
            .ConfigureAwait(false));

    /// <summary>
    /// Same shape as GetReferrers; only the remote method differs, and the same holds for the five
    /// referrer-list reads that follow.
    /// </summary>
    public async Task<ReferrerModel[]> GetAdvancedBrowsingProtectionReferrers() =>
        ThreatProtectionMapper.MapArray(await _client
            .TpIpcFunc(
                _retryPolicy,
                c => c.GetAdvancedBrowsingProtectionReferrers(DateTime.MinValue),
                Array.Empty<ReferrerDto>(),
                _log)
            .ConfigureAwait(false));

    public async Task<ReferrerModel[]> GetAdAndTrackerBlockerReferrers() =>
        ThreatProtectionMapper.MapArray(await _client
            .TpIpcFunc(
                _retryPolicy,
                c => c.GetAdAndTrackerBlockerReferrers(DateTime.MinValue),
                Array.Empty<ReferrerDto>(),
                _log)
            .ConfigureAwait(false));

    public async Task<ReferrerModel[]> GetAdBlockerReferrers() =>
        ThreatProtectionMapper.MapArray(await _client
            .TpIpcFunc(_retryPolicy, c => c.GetAdBlockerReferrers(DateTime.MinValue), Array.Empty<ReferrerDto>(), _log)
            .ConfigureAwait(false));

    public async Task<ReferrerModel[]> GetTrackerBlockerReferrers() =>
        ThreatProtectionMapper.MapArray(await _client
            .TpIpcFunc(
                _retryPolicy,
                c => c.GetTrackerBlockerReferrers(DateTime.MinValue),
                Array.Empty<ReferrerDto>(),
                _log)
            .ConfigureAwait(false));

    public async Task<ReferrerModel[]> GetMaliciousWebsiteBlockerReferrers() =>
        ThreatProtectionMapper.MapArray(await _client
            .TpIpcFunc(
                _retryPolicy,
                c => c.GetMaliciousWebsiteBlockerReferrers(DateTime.MinValue),
                Array.Empty<ReferrerDto>(),
                _log)
            .ConfigureAwait(false));

    public async Task<ReferrerModel[]> GetScamAndFraudAlertReferrers() =>
        ThreatProtectionMapper.MapArray(await _client
            .TpIpcFunc(
                _retryPolicy,
                c => c.GetScamAndFraudAlertReferrers(DateTime.MinValue),
                Array.Empty<ReferrerDto>(),
                _log)
            .ConfigureAwait(false));

    /// <summary>
    /// referrerId is forwarded unchanged with no range check here. This and the six per-feature
    /// detail methods below differ only in which remote Info method they call.
    /// </summary>
    public async Task<ReferrerInfo[]> GetReferrerDetails(int referrerId) =>
        ThreatProtectionMapper.MapArray(await _client
            .TpIpcFunc(
                _retryPolicy,
                c => c.GetReferrerInfo(referrerId, DateTime.MinValue),
                Array.Empty<ReferrerInfoDto>(),
                _log)
            .ConfigureAwait(false));

    public async Task<ReferrerInfo[]> GetAdvancedBrowsingProtectionReferrerDetails(int referrerId) =>
        ThreatProtectionMapper.MapArray(await _client
            .TpIpcFunc(
                _retryPolicy,
                c => c.GetAdvancedBrowsingProtectionReferrerInfo(referrerId, DateTime.MinValue),
                Array.Empty<ReferrerInfoDto>(),
                _log)
            .ConfigureAwait(false));

    public async Task<ReferrerInfo[]> GetAdAndTrackerBlockerReferrerDetails(int referrerId) =>
        ThreatProtectionMapper.MapArray(await _client
            .TpIpcFunc(
                _retryPolicy,
                c => c.GetAdAndTrackerBlockerReferrerInfo(referrerId, DateTime.MinValue),
                Array.Empty<ReferrerInfoDto>(),
                _log)
            .ConfigureAwait(false));

    public async Task<ReferrerInfo[]> GetAdBlockerReferrerDetails(int referrerId) =>
        ThreatProtectionMapper.MapArray(await _client
            .TpIpcFunc(
                _retryPolicy,
                c => c.GetAdBlockerReferrerInfo(referrerId, DateTime.MinValue),
                Array.Empty<ReferrerInfoDto>(),
                _log)
            .ConfigureAwait(false));

    public async Task<ReferrerInfo[]> GetTrackerBlockerReferrerDetails(int referrerId) =>
        ThreatProtectionMapper.MapArray(await _client
            .TpIpcFunc(
                _retryPolicy,
                c => c.GetTrackerBlockerReferrerInfo(referrerId, DateTime.MinValue),
                Array.Empty<ReferrerInfoDto>(),
                _log)
            .ConfigureAwait(false));

    public async Task<ReferrerInfo[]> GetMaliciousWebsiteBlockerReferrerDetails(int referrerId) =>
        ThreatProtectionMapper.MapArray(await _client
            .TpIpcFunc(
                _retryPolicy,
                c => c.GetMaliciousWebsiteBlockerReferrerInfo(referrerId, DateTime.MinValue),
                Array.Empty<ReferrerInfoDto>(),
                _log)
            .ConfigureAwait(false));

    public async Task<ReferrerInfo[]> GetScamAndFraudAlertReferrerDetails(int referrerId) =>
        ThreatProtectionMapper.MapArray(await _client
            .TpIpcFunc(
                _retryPolicy,
                c => c.GetScamAndFraudAlertReferrerInfo(referrerId, DateTime.MinValue),
                Array.Empty<ReferrerInfoDto>(),
                _log)
            .ConfigureAwait(false));

    /// <summary>
    /// The literal 30 is sent unchanged, and callers cannot choose another value; changing it
    /// changes the result for every caller. The 0 passed alongside matches the int reply type.
    /// </summary>
    public Task<int> GetReferrersCount() =>
        _client.TpIpcFunc(_retryPolicy, c => c.GetReferrersCount(30), 0, _log);

    /// <summary>
    /// Takes the same fixed argument of 30 as GetReferrersCount.
    /// </summary>
    public Task<int> GetMaliciousWebsitesCount() =>
        _client.TpIpcFunc(_retryPolicy, c => c.GetMaliciousWebsitesCount(30), 0, _log);

    /// <summary>
    /// Maps the returned WebCategoryDto array the same way the referrer reads do.
    /// </summary>
    public async Task<WebCategory[]> GetCategories() =>
        ThreatProtectionMapper.MapArray(await _client
            .TpIpcFunc(_retryPolicy, c => c.GetCategories(), Array.Empty<WebCategoryDto>(), _log)
            .ConfigureAwait(false));

    /// <summary>
    /// Returns a plain Task, so the caller sees no success flag for the change.
    /// </summary>
    public Task SetCategoryEnabled(int categoryId, bool enabled) =>
        _client.TpIpcTask(_retryPolicy, c => c.SetCategoryEnabled(categoryId, enabled), _log);

    /// <summary>
    /// Translates the boolean into the contract's enum: true sends FilterStateDto.Allow and false
    /// sends Block. Here true means allowed, the opposite of the isBlocked parameters in the
    /// per-feature setters below.
    /// </summary>
    public Task SetTrackerAllowedState(int referrerId, int urlId, bool isAllowed) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetReferrerUrlFilter(referrerId, urlId, isAllowed ? FilterStateDto.Allow : FilterStateDto.Block),
            _log);

    /// <summary>
    /// Passes isBlocked straight through as a boolean, so true blocks. Keep that sense in mind
    /// beside SetTrackerAllowedState, where true allows.
    /// </summary>
    public Task SetAdvancedBrowsingProtectionTrackerBlockedState(int referrerId, int urlId, bool isBlocked) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetAdvancedBrowsingProtectionReferrerUrlFilter(referrerId, urlId, isBlocked),
            _log);

    public Task SetAdAndTrackerBlockerTrackerBlockedState(int referrerId, int urlId, bool isBlocked) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetAdAndTrackerBlockerReferrerUrlFilter(referrerId, urlId, isBlocked),
            _log);

    public Task SetAdBlockerBlockedState(int referrerId, int urlId, bool isBlocked) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetAdBlockerReferrerUrlFilter(referrerId, urlId, isBlocked),
            _log);

    public Task SetTrackerBlockerBlockedState(int referrerId, int urlId, bool isBlocked) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetTrackerBlockerReferrerUrlFilter(referrerId, urlId, isBlocked),
            _log);

    public Task SetMaliciousWebsiteBlockerBlockedState(int referrerId, int urlId, bool isBlocked) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetMaliciousWebsiteBlockerReferrerUrlFilter(referrerId, urlId, isBlocked),
            _log);

    public Task SetScamAndFraudAlertBlockedState(int referrerId, int urlId, bool isBlocked) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetScamAndFraudAlertReferrerUrlFilter(referrerId, urlId, isBlocked),
            _log);

    /// <summary>
    /// Applies one Allow or Block state to all URLs of a referrer instead of a single urlId, using
    /// the same true-means-Allow mapping.
    /// </summary>
    public Task SetAllTrackersAllowedState(int referrerId, bool isAllowed) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetReferrerAllUrlsFilter(referrerId, isAllowed ? FilterStateDto.Allow : FilterStateDto.Block),
            _log);

    /// <summary>
    /// The per-feature all-URLs setters take isBlocked directly, with no enum conversion.
    /// </summary>
    public Task SetAdvancedBrowsingProtectionAllTrackersBlockedState(int referrerId, bool isBlocked) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetAdvancedBrowsingProtectionReferrerAllUrlsFilter(referrerId, isBlocked),
            _log);

    public Task SetAdAndTrackerBlockerAllTrackersBlockedState(int referrerId, bool isBlocked) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetAdAndTrackerBlockerReferrerAllUrlsFilter(referrerId, isBlocked),
            _log);

    /// <summary>
    /// Referrer-level filter with the same true-means-Allow translation; the per-feature referrer
    /// setters that follow pass isBlocked unchanged.
    /// </summary>
    public Task SetReferrerAllowedState(int referrerId, bool isAllowed) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetReferrerFilter(referrerId, isAllowed ? FilterStateDto.Allow : FilterStateDto.Block),
            _log);

    public Task SetAdvancedBrowsingProtectionReferrerBlockedState(int referrerId, bool isBlocked) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetAdvancedBrowsingProtectionReferrerFilter(referrerId, isBlocked),
            _log);

    public Task SetMaliciousWebsiteBlockerReferrerBlockedState(int referrerId, bool isBlocked) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetMaliciousWebsiteBlockerReferrerFilter(referrerId, isBlocked),
            _log);

    public Task SetScamAndFraudAlertReferrerBlockedState(int referrerId, bool isBlocked) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetScamAndFraudAlertReferrerFilter(referrerId, isBlocked),
            _log);

    public Task SetAdAndTrackerBlockerReferrerBlockedState(int referrerId, bool isBlocked) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetAdAndTrackerBlockerReferrerFilter(referrerId, isBlocked),
            _log);

    public Task SetAdBlockerReferrerBlockedState(int referrerId, bool isBlocked) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetAdBlockerReferrerFilter(referrerId, isBlocked),
            _log);

    public Task SetTrackerBlockerReferrerBlockedState(int referrerId, bool isBlocked) =>
        _client.TpIpcTask(
            _retryPolicy,
            c => c.SetTrackerBlockerReferrerFilter(referrerId, isBlocked),
            _log);

    /// <summary>
    /// Each RemoveFrom-History variant sends only the referrer id to its own remote operation; no
    /// local state changes.
    /// </summary>
    public Task RemoveFromHistory(int referrerId) =>
        _client.TpIpcTask(_retryPolicy, c => c.RemoveFromHistory(referrerId), _log);

    public Task RemoveAdvancedBrowsingProtectionFromHistory(int referrerId) =>
        _client.TpIpcTask(_retryPolicy, c => c.RemoveAdvancedBrowsingProtectionFromHistory(referrerId), _log);

    public Task RemoveMaliciousWebsiteBlockerReferrerFromHistory(int referrerId) =>
        _client.TpIpcTask(_retryPolicy, c => c.RemoveMaliciousWebsiteBlockerReferrerFromHistory(referrerId), _log);

    public Task RemoveScamAndFraudAlertReferrerFromHistory(int referrerId) =>
        _client.TpIpcTask(_retryPolicy, c => c.RemoveScamAndFraudAlertReferrerFromHistory(referrerId), _log);

    public Task RemoveAdAndTrackerBlockerFromHistory(int referrerId) =>
        _client.TpIpcTask(_retryPolicy, c => c.RemoveAdAndTrackerBlockerFromHistory(referrerId), _log);

    public Task RemoveAdBlockerReferrerFromHistory(int referrerId) =>
        _client.TpIpcTask(_retryPolicy, c => c.RemoveAdBlockerReferrerFromHistory(referrerId), _log);

    public Task RemoveTrackerBlockerReferrerFromHistory(int referrerId) =>
        _client.TpIpcTask(_retryPolicy, c => c.RemoveTrackerBlockerReferrerFromHistory(referrerId), _log);

    /// <summary>
    /// ClearHistory and ClearStats take no arguments, while the per-feature Clear methods below
    /// each target one feature's stats.
    /// </summary>
    public Task ClearHistory() => _client.TpIpcTask(_retryPolicy, c => c.ClearHistory(), _log);

    public Task ClearStats() => _client.TpIpcTask(_retryPolicy, c => c.ClearStats(), _log);

    public Task ClearAdvancedBrowsingProtectionStats() =>
        _client.TpIpcTask(_retryPolicy, c => c.ClearAdvancedBrowsingProtectionStats(), _log);

    public Task ClearMaliciousWebsiteBlockerStats() =>
        _client.TpIpcTask(_retryPolicy, c => c.ClearMaliciousWebsiteBlockerStats(), _log);

    public Task ClearScamAndFraudAlertStats() =>
        _client.TpIpcTask(_retryPolicy, c => c.ClearScamAndFraudAlertStats(), _log);

    public Task ClearAdAndTrackerBlockerStats() =>
        _client.TpIpcTask(_retryPolicy, c => c.ClearAdAndTrackerBlockerStats(), _log);

    public Task ClearAdBlockerStats() =>
        _client.TpIpcTask(_retryPolicy, c => c.ClearAdBlockerStats(), _log);

    public Task ClearTrackerBlockerStats() =>
        _client.TpIpcTask(_retryPolicy, c => c.ClearTrackerBlockerStats(), _log);

    /// <summary>
    /// The config string is forwarded as-is; this method does not parse or check it.
    /// </summary>
    public Task SetFeatureConfig(string config) =>
        _client.TpIpcTask(_retryPolicy, c => c.SetFeatureConfig(config), _log);

    /// <summary>
    /// The language value is also forwarded without validation.
    /// </summary>
    public Task SetLanguage(string language) =>
        _client.TpIpcTask(_retryPolicy, c => c.SetLanguage(language), _log);

    /// <summary>
    /// string.Empty is supplied as the string-typed argument to TpIpcFunc, matching the reply type
    /// the same way the empty arrays and 0 do above.
    /// </summary>
    public Task<string> GetLibmanglerVersion() =>
        _client.TpIpcFunc(_retryPolicy, c => c.GetLibmanglerVersion(), string.Empty, _log);
}
