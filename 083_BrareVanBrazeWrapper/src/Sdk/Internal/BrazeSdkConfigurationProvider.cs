/*
 * Builds the runtime Braze configuration for a session and keeps it in the shared
 * SdkConfigurationStorage, which GetConfiguration and UpdateSessionId read and replace. Initialize
 * first reads the host environment information and the persisted SDK configuration. If no saved
 * configuration exists for this user, it clears the saved push listener state and fetches a fresh
 * SDK configuration with a temporary configuration. It then persists that result and applies the
 * returned rate limit to the request tracker. The stored result combines the caller's key, base
 * URI and session id with the config time, user, device id and backoff.
 */
namespace BrareVan.BrazeWrapper.Sdk.Internal;

using System;
using System.Threading;
using System.Threading.Tasks;
using Configuration;
using Configuration.Internal;
using BrareVan.BrazeWrapper.Http;
using BrareVan.BrazeWrapper.Http.Internal;
using BrareVan.BrazeWrapper.Models.Responses.Data;

internal class BrazeSdkConfigurationProvider : IBrazeSdkConfigurationProvider
{
    private readonly SdkConfigurationStorage _configurationStorage;
    private readonly IBrazeConfigurationProvider _brazeConfigurationProvider;
    private readonly IBrazeSdkConfigurationService _sdkConfigurationService;
    private readonly IRequestLifetimeTracker _requestLifetimeTracker;

    public BrazeSdkConfigurationProvider(
        SdkConfigurationStorage configurationStorage,
        IBrazeConfigurationProvider brazeConfigurationProvider,
        IBrazeSdkConfigurationService sdkConfigurationService,
        IRequestLifetimeTracker requestLifetimeTracker)
    {
        _configurationStorage = configurationStorage;
        _brazeConfigurationProvider = brazeConfigurationProvider;
        _sdkConfigurationService = sdkConfigurationService;
        _requestLifetimeTracker = requestLifetimeTracker;
    }

    public BrazeConfiguration GetConfiguration() =>
        _configurationStorage.GetConfiguration();

    public void UpdateSessionId(Guid sessionId)
    {
        // The with expression copies the stored configuration and changes only SessionId, so every
        // other field stays as it was stored.
        _configurationStorage.StoreConfiguration(_configurationStorage.GetConfiguration() with { SessionId = sessionId });
    }

    public async Task Initialize(string apiKey, Uri sdkBaseUri, string externalUserId, Guid sessionId, CancellationToken ct)
    {
        // Checked before any await, so an already-cancelled token stops the call before any host
        // or network work starts.
        ct.ThrowIfCancellationRequested();

        var environmentInformation = await _brazeConfigurationProvider.GetHostEnvironmentInformation(ct);

        var cachedSdkConfig = await _brazeConfigurationProvider.GetSdkConfiguration(ct);

        // A missing cache counts as a mismatch because null?.UserId is null. A cache saved for a
        // different user also forces a fresh pull, while a match reuses the saved device id and
        // backoff.
        if (cachedSdkConfig?.UserId != externalUserId)
        {
            await _brazeConfigurationProvider.ClearPushListenerState(ct);

            // prime the configuration with required default values so the Api communications
            // are configured appropriately to do the init pull
            var temporaryConfig = new BrazeConfiguration
            {
                ApiKey = apiKey,
                BaseUri = sdkBaseUri,
                EnvironmentInformation = environmentInformation,
                ConfigTime = DateTimeOffset.UnixEpoch,
                UserId = externalUserId,
                SessionId = sessionId,
                DeviceId = Guid.NewGuid(),
                RequestBackoff = new BrazeRequestBackoffConfig(),
            };

            // The fresh device id from the temporary configuration is saved with the result, so
            // later runs for the same user take the cached branch and keep that device id.
            cachedSdkConfig = await RetrieveNewSdkConfiguration(temporaryConfig, ct);
        }

        // SessionId always comes from the caller. Config time, user, device id and backoff come
        // from the cache or from the fresh pull.
        var configuration = new BrazeConfiguration
        {
            ApiKey = apiKey,
            BaseUri = sdkBaseUri,
            EnvironmentInformation = environmentInformation,
            ConfigTime = cachedSdkConfig.ConfigTime,
            UserId = cachedSdkConfig.UserId,
            SessionId = sessionId,
            DeviceId = cachedSdkConfig.DeviceId,
            RequestBackoff = cachedSdkConfig.RequestBackoff,
        };

        // Stored only after every await has succeeded, so a failure anywhere above leaves the
        // storage holding whatever it held before.
        _configurationStorage.StoreConfiguration(configuration);
    }

    private async Task<BrazeSdkConfiguration> RetrieveNewSdkConfiguration(
        BrazeConfiguration temporaryConfig,
        CancellationToken ct)
    {
        var payload = await _sdkConfigurationService.GetSdkConfiguration(temporaryConfig, ct);

        var persistedSdkConfiguration = MapPayloadToSdkConfiguration(payload, temporaryConfig.UserId, temporaryConfig.DeviceId);

        // Saved before the rate limit is applied, so if saving throws, the request tracker is not
        // updated and nothing is returned.
        await _brazeConfigurationProvider.SaveSdkConfiguration(persistedSdkConfiguration, ct);

        _requestLifetimeTracker.ApplyConfig(payload.GlobalRequestRateLimit);

        return persistedSdkConfiguration;
    }

    /// <summary>
    /// MaxSleepDuration is raised to at least MinSleepDuration: a min of 5 and a max of 2 gives a
    /// max of 5. The min and the scale factor pass through unchanged.
    /// </summary>
    private static BrazeSdkConfiguration MapPayloadToSdkConfiguration(
        SdkConfigPayload payload,
        string externalUserId,
        Guid deviceId) => new()
    {
        ConfigTime = payload.Timestamp,
        DeviceId = deviceId,
        UserId = externalUserId,
        RequestBackoff = new BrazeRequestBackoffConfig
        {
            MaxSleepDuration = payload.RequestBackoff.MaxSleepDuration > payload.RequestBackoff.MinSleepDuration ? payload.RequestBackoff.MaxSleepDuration : payload.RequestBackoff.MinSleepDuration,
            MinSleepDuration = payload.RequestBackoff.MinSleepDuration,
            ScaleFactor = payload.RequestBackoff.ScaleFactor,
        },
    };
}
