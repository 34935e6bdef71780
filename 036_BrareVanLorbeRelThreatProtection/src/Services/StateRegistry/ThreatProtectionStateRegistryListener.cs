/*
 * Keeps a ThreatProtectionFeatureStates instance in step with per-feature string values held in an
 * IStateRegistry. The constructor subscribes to registry events and starts a full synchronization.
 * A lifetime event repeats that full pass, and a per-feature event re-reads only that feature.
 * Both paths run under a one-slot semaphore, so a full pass and single updates never interleave.
 * While the service is not ready, the full pass forces every feature to Stopped instead of reading
 * it. Failures are logged as error reports wrapped in this namespace's exceptions and are not
 * rethrown to the event source.
 */
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry.Exceptions;
using ThreatProtection.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;

internal sealed class ThreatProtectionStateRegistryListener : IDisposable
{
    /// <summary>
    /// A one-slot gate that serializes Synchronize and OnFeatureStateChanged. Both release it in
    /// finally, so an exception cannot leave it held.
    /// </summary>
    private readonly SemaphoreSlim _gate = new(1, 1);
    private readonly ILogger<ThreatProtectionStateRegistryListener> _logger;
    private readonly IDisposable _stateRegistrySubscription;
    private readonly IStateRegistry _registry;
    private readonly ITpReadiness _tpReadiness;
    private readonly ThreatProtectionFeatureStates _states;

    public ThreatProtectionStateRegistryListener(
        IStateRegistry registry,
        ITpReadiness tpReadiness,
        ThreatProtectionFeatureStates states,
        ILogger<ThreatProtectionStateRegistryListener> logger)
    {
        _registry = registry;
        _tpReadiness = tpReadiness;
        _states = states;
        _logger = logger;
        // The subscription is kept so that Dispose can end it.
        _stateRegistrySubscription = _registry.AutoSubscribe(this);

        // The first pass is started without being awaited, so the constructor can return before
        // the states are filled. Its failures are caught and logged inside Synchronize.
        Synchronize().SafeIgnore(_logger);
    }

    /// <summary>
    /// Any lifetime change triggers a full pass, and the payload is ignored.
    /// </summary>
    [StateEvent("tp.lifetime")]
    internal Task OnServiceLifetimeChanged(string _)
        => Synchronize();

    /// <summary>
    /// Handles a change to one feature key. The keys listed here must match ToFeature; an unmatched
    /// key throws a mapping exception, which is caught and logged below.
    /// </summary>
    [StateEvent(
        "tp.state.VulnerabilityScanner",
        "tp.state.MalwareScanner",
        "tp.state.CloudBasedThreatScanner",
        "tp.state.MaliciousWebsiteBlocker",
        "tp.state.ScamAndFraudAlert",
        "tp.state.SearchResultsSafetyIndicator",
        "tp.state.CryptoWalletAddressChecker",
        "tp.state.SessionHijack",
        "tp.state.EmailProtection",
        "tp.state.AdBlocker",
        "tp.state.TrackerBlocker",
        "tp.state.CookieBannerHider",
        "tp.state.UrlCleaner")]
    internal async Task OnFeatureStateChanged(string key)
    {
        await _gate.WaitAsync().ConfigureAwait(false);
        try
        {
            var feature = ToFeature(key);
            // Single-feature changes are dropped while the service is not ready, so the states
            // keep whatever the last full pass set.
            if (_tpReadiness.IsReady(ReadinessPolicy.ServiceUp))
            {
                Update(feature, Read(feature), ThreatProtectionFeatureStateOrigin.StateChange);
            }
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(new ThreatProtectionFeatureStateUpdateException(
                $"Failed to update Threat Protection feature state for state registry key {key}.",
                e).StampStackTrace(),
                "Threat Protection state registry feature state update failed");
        }
        finally
        {
            _gate.Release();
        }
    }

    /// <summary>
    /// When the service is ready, every feature is read from the registry. When it isn't, every
    /// feature is reset to Stopped without any reads.
    /// </summary>
    private async Task Synchronize()
    {
        await _gate.WaitAsync().ConfigureAwait(false);
        try
        {
            if (_tpReadiness.IsReady(ReadinessPolicy.ServiceUp))
            {
                SetFeatureStatesToActual();
            }
            else
            {
                SetFeatureStatesToDefault();
            }
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(new ThreatProtectionStateSynchronizationException(
                "Failed to synchronize Threat Protection feature states from state registry.",
                e).StampStackTrace(),
                "Threat Protection state registry synchronization failed");
        }
        finally
        {
            _gate.Release();
        }
    }

    /// <summary>
    /// Each feature has its own try/catch, so a failed read or a TpFeature value with no ToKey case
    /// skips and logs only that feature.
    /// </summary>
    private void SetFeatureStatesToActual()
    {
        foreach (var feature in Enum.GetValues<TpFeature>())
        {
            try
            {
                Update(feature, Read(feature), ThreatProtectionFeatureStateOrigin.StateInit);
            }
            catch (Exception e)
            {
                _logger.LogErrorReport(new ThreatProtectionFeatureStateUpdateException(
                    $"Failed to initialize Threat Protection feature {feature} state from state registry.", e).StampStackTrace(),
                    "Threat Protection state registry feature state synchronization failed");
            }
        }
    }

    /// <summary>
    /// Stopped is written through Update, so it is logged with the Default origin. Features that
    /// Set has no case for stay unchanged.
    /// </summary>
    private void SetFeatureStatesToDefault()
    {
        foreach (var feature in Enum.GetValues<TpFeature>())
        {
            try
            {
                Update(feature, TpFeatureRunState.Stopped, ThreatProtectionFeatureStateOrigin.Default);
            }
            catch (Exception e)
            {
                _logger.LogErrorReport(new ThreatProtectionFeatureStateUpdateException(
                    $"Failed to reset Threat Protection feature {feature} state to default.", e).StampStackTrace(),
                    "Threat Protection state registry feature state reset failed");
            }
        }
    }

    /// <summary>
    /// A missing or unrecognized registry value falls back to Stopped. For example, "Pending" gives
    /// Pending, while "pending" or null gives Stopped.
    /// </summary>
    private TpFeatureRunState Read(TpFeature feature)
        => ToRunState(_registry.Get(ToKey(feature))) ?? TpFeatureRunState.Stopped;

    /// <summary>
    /// The log line is written even when the value is unchanged, because only the later Set call
    /// skips equal values.
    /// </summary>
    private void Update(TpFeature feature, TpFeatureRunState state, ThreatProtectionFeatureStateOrigin origin)
    {
        _logger.LogInformation("State registry value changed for Threat Protection feature state '{Feature}'. Updating feature state to: '{NewState}'. Change origin '{Origin}'",
            feature,
            state,
            origin);

        _states.Set(feature, state);
    }

    /// <summary>
    /// Matches the enum member names exactly and is case-sensitive. Any other string, including
    /// null, falls to the discard arm and yields null.
    /// </summary>
    private static TpFeatureRunState? ToRunState(string value)
        => value switch
        {
            nameof(TpFeatureRunState.Running) => TpFeatureRunState.Running,
            nameof(TpFeatureRunState.Pending) => TpFeatureRunState.Pending,
            nameof(TpFeatureRunState.Stopped) => TpFeatureRunState.Stopped,
            _ => null
        };

    /// <summary>
    /// This is the inverse of ToFeature. Cleaner maps to the UrlCleaner key, and
    /// CloudbasedThreatScanner maps to a key spelled CloudBasedThreatScanner, so the two tables
    /// must change together.
    /// </summary>
    private static string ToKey(TpFeature feature)
        => feature switch
        {
            TpFeature.VulnerabilityScanner => "tp.state.VulnerabilityScanner",
            TpFeature.MalwareScanner => "tp.state.MalwareScanner",
            TpFeature.CloudbasedThreatScanner => "tp.state.CloudBasedThreatScanner",
            TpFeature.MaliciousWebsiteBlocker => "tp.state.MaliciousWebsiteBlocker",
            TpFeature.ScamAndFraudAlert => "tp.state.ScamAndFraudAlert",
            TpFeature.SearchResultsSafetyIndicator => "tp.state.SearchResultsSafetyIndicator",
            TpFeature.CryptoWalletAddressChecker => "tp.state.CryptoWalletAddressChecker",
            TpFeature.SessionHijack => "tp.state.SessionHijack",
            TpFeature.EmailProtection => "tp.state.EmailProtection",
            TpFeature.AdBlocker => "tp.state.AdBlocker",
            TpFeature.TrackerBlocker => "tp.state.TrackerBlocker",
            TpFeature.CookieBannerHider => "tp.state.CookieBannerHider",
            TpFeature.Cleaner => "tp.state.UrlCleaner",
            _ => throw new ThreatProtectionStateRegistryMappingException(
                $"Threat Protection feature state {feature} has no mapping for state registry key.")
        };

    private static TpFeature ToFeature(string key)
        => key switch
        {
            "tp.state.VulnerabilityScanner" => TpFeature.VulnerabilityScanner,
            "tp.state.MalwareScanner" => TpFeature.MalwareScanner,
            "tp.state.CloudBasedThreatScanner" => TpFeature.CloudbasedThreatScanner,
            "tp.state.MaliciousWebsiteBlocker" => TpFeature.MaliciousWebsiteBlocker,
            "tp.state.ScamAndFraudAlert" => TpFeature.ScamAndFraudAlert,
            "tp.state.SearchResultsSafetyIndicator" => TpFeature.SearchResultsSafetyIndicator,
            "tp.state.CryptoWalletAddressChecker" => TpFeature.CryptoWalletAddressChecker,
            "tp.state.SessionHijack" => TpFeature.SessionHijack,
            "tp.state.EmailProtection" => TpFeature.EmailProtection,
            "tp.state.AdBlocker" => TpFeature.AdBlocker,
            "tp.state.TrackerBlocker" => TpFeature.TrackerBlocker,
            "tp.state.CookieBannerHider" => TpFeature.CookieBannerHider,
            "tp.state.UrlCleaner" => TpFeature.Cleaner,
            _ => throw new ThreatProtectionStateRegistryMappingException(
                $"State registry key {key} has no mapping for Threat Protection feature state.")
        };

    /// <summary>
    /// Ends the registry subscription so that later registry events no longer call into this
    /// instance.
    /// </summary>
    public void Dispose()
    {
        _stateRegistrySubscription.Dispose();
    }
}
