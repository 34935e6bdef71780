/*
 * Keeps one feature config, identified by a JSON id, in memory. It is seeded from a local
 * repository and refreshed from a remote source when the published hash differs from the hash of
 * the loaded JSON. A refresh first fetches the hash and compares it with the state's hash. Only
 * then does it download the full JSON, which is read with validation, held in the shared state and
 * written back to the repository. GetConfig throttles refresh attempts by RefreshTimeSpan, counted
 * from the last attempt whether it succeeded or not.
 */
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Interfaces.Internal;
using FeatureConfig.Core.Model;
using FeatureConfig.Helpers;
using Microsoft.Extensions.Logging;

namespace FeatureConfig.Providers;

public partial class FeatureConfigCacheProvider : IFeatureConfigCacheProvider
{
    private readonly IJsonProvider _jsonProvider;
    private readonly IJsonRepository _jsonRepository;
    private readonly ILogger<FeatureConfigCacheProvider> _logger;
    private readonly ConfigSettings _settings;
    private readonly string _jsonId;
    private readonly IFeatureConfigLifetimeEventsReporter _lifetimeEventsReporter;
    private readonly FeatureConfigCacheState _state;
    /// <summary>
    /// Starts at DateTime.MinValue so the first GetConfig call passes ShouldRefresh for any
    /// realistic RefreshTimeSpan.
    /// </summary>
    private DateTime _lastRefreshAttemptUtc;

    public FeatureConfigCacheProvider(
        IJsonProvider jsonProvider,
        IJsonRepository jsonRepository,
        ILogger<FeatureConfigCacheProvider> logger,
        ConfigSettings settings,
        string jsonId,
        IFeatureConfigLifetimeEventsReporter lifetimeEventsReporter)
    {
        _jsonProvider = jsonProvider;
        _jsonRepository = jsonRepository;
        _logger = logger;
        _settings = settings;
        _jsonId = jsonId;
        _lifetimeEventsReporter = lifetimeEventsReporter;
        _state = new FeatureConfigCacheState();
        _lastRefreshAttemptUtc = DateTime.MinValue;
    }

    public async Task<bool> Synchronize(CancellationToken token)
    {
        // The repository is read only while nothing is loaded. The non-short-circuit | makes
        // TryRefresh run even after a successful repository load, and the result is true if either
        // step produced a config.
        var hasLoadedFromRepository = !_state.IsLoaded && TryLoadFromRepository();
        return hasLoadedFromRepository | await TryRefresh(token).ConfigureAwait(false);
    }

    public FeatureConfigs GetLocalConfigs()
    {
        // Never touches the remote source. If nothing was ever loaded, Config is still null when
        // returned.
        EnsureLoadedFromRepository();
        return _state.Config!;
    }

    public FeatureConfigs GetConfig(CancellationToken token)
    {
        // Both the repository load and the remote refresh run only once the throttle interval has
        // elapsed. Between intervals the cached Config is returned unchanged.
        if (ShouldRefresh())
        {
            EnsureLoadedFromRepository();
            // The refresh task is not awaited, so this call returns the config held now. A newer
            // config becomes visible to later calls once the task completes.
            TryRefresh(token);
        }

        return _state.Config!;
    }

    private void EnsureLoadedFromRepository()
    {
        if (_state.IsLoaded)
            return;

        TryLoadFromRepository();
    }

    /// <summary>
    /// Returns false for a missing or empty stored JSON and leaves the state untouched. Stored JSON
    /// is read without structure validation, unlike downloaded JSON in StoreConfig.
    /// </summary>
    private bool TryLoadFromRepository()
    {
        var json = _jsonRepository.GetJson(_jsonId);
        if (json is null || json.Value.IsEmpty)
        {
            _logger.LogInformation("No cached feature config found for '{JsonId}'", _jsonId);
            return false;
        }

        _state.Set(json.Value, validateJsonStructure: false);
        _logger.LogInformation("Loaded cached feature config '{JsonId}'", _jsonId);
        return true;
    }

    /// <summary>
    /// Example: with a 5-minute RefreshTimeSpan and a last attempt 4 minutes ago this is false; at
    /// exactly 5 minutes it is true.
    /// </summary>
    private bool ShouldRefresh() => DateTime.UtcNow - _lastRefreshAttemptUtc >= _settings.RefreshTimeSpan;

    private async Task<bool> TryRefresh(CancellationToken token)
    {
        // The timestamp is set before any network call, so a failed or throwing attempt still
        // delays the next one by a full interval.
        _lastRefreshAttemptUtc = DateTime.UtcNow;
        try
        {
            var fetchedHash = await FetchHash(token).ConfigureAwait(false);
            if (!ShouldUpdateFromCdn(fetchedHash))
                return false;

            return await UpdateConfigFromCdn(token).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            _logger.LogError(
                new FeatureConfigException("Unable to refresh feature config.", exception),
                "Failed to refresh config '{JsonId}'",
                _jsonId);
        }

        return false;
    }

    /// <summary>
    /// Arm order matters: null, then an invalid hash, then a missing timestamp. Each of these is
    /// logged and mapped to null, so only a complete hash reaches the comparison.
    /// </summary>
    private async Task<TimestampedHash?> FetchHash(CancellationToken token)
        => (await _jsonProvider.GetHash(_jsonId, token).ConfigureAwait(false)) switch
        {
            null => LogHashIssueAndReturnNull(),
            { HasValidHash: false } invalidHash => LogInvalidHashAndReturnNull(invalidHash),
            { LastModifiedUtc: null } => LogMissingLastModifiedAndReturnNull(),
            TimestampedHash fetchedHash => LogSuccessfullyFetchedConfigHashAndReturnHash(fetchedHash)
        };

    /// <summary>
    /// Null means the hash check already failed, so nothing is downloaded. The lifetime reporter
    /// hears about both outcomes of the comparison.
    /// </summary>
    private bool ShouldUpdateFromCdn(TimestampedHash? fetchedHash)
    {
        if (fetchedHash is null)
            return false;

        if (!_state.HasSameHash(fetchedHash.Value))
        {
            _lifetimeEventsReporter?.UpdateFound(_jsonId, fetchedHash.Value.ToString());
            return true;
        }

        _logger.LogInformation("Config '{JsonId}' is up to date", _jsonId);
        _lifetimeEventsReporter?.UpdateNotFound(_jsonId, fetchedHash.Value.ToString());
        return false;
    }

    private async Task<bool> UpdateConfigFromCdn(CancellationToken token)
    {
        var json = await _jsonProvider.GetJson(_jsonId, token).ConfigureAwait(false);
        if (json is null || json.Value.IsEmpty)
        {
            _logger.LogWarning("Skipped updating config '{JsonId}' because CDN returned empty content", _jsonId);
            return false;
        }

        StoreConfig(json.Value);
        _logger.LogInformation("Updated config '{JsonId}'", _jsonId);
        return true;
    }

    /// <summary>
    /// State is set before the repository write, so if reading the JSON throws, the file is never
    /// written and the previously stored copy survives.
    /// </summary>
    private void StoreConfig(U8String json)
    {
        _state.Set(json, validateJsonStructure: true);
        _jsonRepository.Store(json, _jsonId);
    }

    private TimestampedHash? LogHashIssueAndReturnNull()
    {
        _logger.LogWarning("Could not check updates for config '{JsonId}'", _jsonId);
        return null;
    }

    private TimestampedHash? LogMissingLastModifiedAndReturnNull()
    {
        _logger.LogWarning(
            "Skipped update check for config '{JsonId}' because the response has no last modified timestamp",
            _jsonId);
        _lifetimeEventsReporter?.LastModifiedMissing(_jsonId);
        return null;
    }

    private TimestampedHash? LogSuccessfullyFetchedConfigHashAndReturnHash(TimestampedHash hash)
    {
        // LastModifiedUtc is non-null here because the preceding switch arm filtered out hashes
        // without it.
        _logger.LogInformation(
            "Fetched config '{JsonId}' version: {Version}, last modified: {LastModifiedUtc:u}",
            _jsonId,
            hash.ToString(),
            hash.LastModifiedUtc!.Value);
        return hash;
    }
}

/// <summary>
/// Holds the parsed config together with the SHA-1 of the exact JSON it came from. IsLoaded derives
/// from the hash, so both properties change together through Set.
/// </summary>
internal sealed class FeatureConfigCacheState
{
    public U8String? Hash { get; private set; }
    public FeatureConfigs? Config { get; private set; }
    public bool IsLoaded => !Hash.IsNullOrEmpty();

    public bool HasSameHash(TimestampedHash hash) => hash.Matches(Hash);

    public void Set(U8String json, bool validateJsonStructure)
    {
        // Config is read before the hash is computed, so if reading throws, neither property
        // changes.
        Config = FeatureConfigReader.Read(json, validateJsonStructure: validateJsonStructure);
        Hash = HashHelper.GetSha1(json);
    }
}
