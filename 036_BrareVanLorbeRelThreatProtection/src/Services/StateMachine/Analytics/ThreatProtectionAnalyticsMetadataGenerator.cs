/*
 * Keeps the user-preference analytics context in step with Threat Protection state: whether the
 * full or lite product is enabled, and a text summary of which features and sub-features are
 * running. The constructor subscribes to antimalware settings changes, cyber-sec state requests,
 * security context changes and every property change of the state machine. Each of these paths
 * except the cyber-sec request reruns the full regeneration. OnAfterInit triggers a first
 * regeneration in the background, and each regeneration rewrites both flags and the summary.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using Microsoft.Extensions.Options;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.UserSession.Context;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Settings;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Analytics;

internal sealed class ThreatProtectionAnalyticsMetadataGenerator : IAfterInit, IDisposable
{
    private readonly IBridaLiaContext _appContext;
    private readonly IThreatProtectionStateMachine _stateMachine;
    private readonly IThreatProtectionAvailabilityCheck _availabilityCheck;
    private readonly IOptionsMonitor<AntiMalwareSettings> _antiMalwareSettings;
    private readonly IEventTarget _eventTarget;
    private readonly IQuery _querySource;
    private readonly ILogger<ThreatProtectionAnalyticsMetadataGenerator> _logger;

    public ThreatProtectionAnalyticsMetadataGenerator(
        IBridaLiaContext appContext,
        IThreatProtectionStateMachine stateMachine,
        IThreatProtectionAvailabilityCheck availabilityCheck,
        IEventTarget eventTarget,
        IQuery querySource,
        IOptionsMonitor<AntiMalwareSettings> antiMalwareSettings,
        ILogger<ThreatProtectionAnalyticsMetadataGenerator> logger)
    {
        _appContext = appContext;
        _stateMachine = stateMachine;
        _availabilityCheck = availabilityCheck;
        _eventTarget = eventTarget;
        _querySource = querySource;
        _logger = logger;
        _antiMalwareSettings = antiMalwareSettings;

        // A settings change, such as toggling malware auto-delete, alters the AntiMalware summary,
        // so the summary is rebuilt. The task is passed to SafeIgnore rather than awaited.
        _antiMalwareSettings.OnChange((_, _) =>
        {
            ThreatProtectionMetadataGenerate().SafeIgnore(logger);
        });

        _eventTarget.Subscribe<CyberSecStateChangeRequested>(OnDnsFilteringChanged);
        _eventTarget.Subscribe<SecurityContextChanged>(OnUserChanged);
        // An empty property name registers for changes to any property of the state machine.
        PropertyChangedEventManager.AddHandler(_stateMachine, HandleThreatProtectionStateChanged, string.Empty);
    }

    public Task OnAfterInit()
    {
        // Runs the first regeneration on the thread pool and returns at once, so startup does not
        // wait for the subscription check.
        Task.Run(ThreatProtectionMetadataGenerate).SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    internal Task OnUserChanged(SecurityContextChanged e)
    {
        return ThreatProtectionMetadataGenerate();
    }

    internal void HandleThreatProtectionStateChanged(object? sender, PropertyChangedEventArgs args)
    {
        // The returned task is discarded; errors inside the generator's try block are logged
        // there.
        ThreatProtectionMetadataGenerate();
    }

    /// <summary>
    /// Subscribed users get the full enabled flag set from the running features and the lite flag
    /// cleared. Others get the lite flag from a cyber-sec state query and the full flag cleared, so
    /// only one of the two is set. The metadata string is written in both cases.
    /// </summary>
    private async Task ThreatProtectionMetadataGenerate()
    {
        // Read before any await, so it reflects the state machine at the moment of the trigger.
        var isTpRunning = IsAnySuperFeaturesRunning();

        try
        {
            if (await _availabilityCheck.HasValidSubscription())
            {
                _appContext.UnsetUserPreferencesThreatProtectionLiteEnabled();
                _appContext.UserPreferencesThreatProtectionEnabled(isTpRunning);
            }
            else
            {
                var cyberSecState = await _querySource.Query<GetCyberSecState, bool>(new GetCyberSecState());
                _appContext.UnsetUserPreferencesThreatprotectionEnabled();
                _appContext.UserPreferencesThreatProtectionLiteEnabled(cyberSecState);
            }

            var tpMeta = GenerateThreatProtectionMetadata();
            _appContext.UserPreferencesThreatProtectionMeta(tpMeta);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to generate TP metadata");
        }
    }

    /// <summary>
    /// Updates only the lite flag, and only without a valid subscription. It uses the requested
    /// value from the message instead of querying current state, and does not regenerate the
    /// metadata.
    /// </summary>
    private async Task OnDnsFilteringChanged(CyberSecStateChangeRequested message)
    {
        if (!await _availabilityCheck.HasValidSubscription())
        {
            _appContext.UnsetUserPreferencesThreatprotectionEnabled();
            _appContext.UserPreferencesThreatProtectionLiteEnabled(message.Enable);
        }
    }

    /// <summary>
    /// True when at least one of the three top-level features is Started; sub-feature states are
    /// not considered.
    /// </summary>
    private bool IsAnySuperFeaturesRunning()
    {
        return _stateMachine.AntiMalwareState == ThreatProtectionFeatureState.Started
               || _stateMachine.AdvancedBrowsingProtectionState == ThreatProtectionFeatureState.Started
               || _stateMachine.AdAndTrackerBlockerState == ThreatProtectionFeatureState.Started;
    }

    /// <summary>
    /// Concatenates the three feature summaries. Stopped features add nothing, so with all three
    /// stopped the result is an empty string.
    /// </summary>
    private string GenerateThreatProtectionMetadata()
    {
        var antiMalwareMetadata = GenerateAntiMalwareMetadata();
        var advancedBrowsingProtectionMetadata = GenerateAdvancedBrowsingProtectionMetadata();
        var adTrackerBlocker = GenerateAdTrackerBlockerMetadata();

        return antiMalwareMetadata
               + advancedBrowsingProtectionMetadata
               + adTrackerBlocker;
    }

    /// <summary>
    /// Sub-features are listed in a fixed order, and auto-delete comes from settings rather than
    /// the state machine. Example: MalwareScanner started, the others stopped and auto-delete off
    /// gives "AntiMalware:MalwareScanner,DoubleExtensionChecker; ".
    /// </summary>
    private string GenerateAntiMalwareMetadata()
    {
        if (_stateMachine.AntiMalwareState != ThreatProtectionFeatureState.Started)
        {
            return string.Empty;
        }

        var activeSubFeatures = Array.Empty<string>();
        if (_stateMachine.VulnerabilityScannerState == ThreatProtectionFeatureState.Started)
        {
            // Append returns a new sequence, so each addition reassigns the array.
            activeSubFeatures = activeSubFeatures.Append("VulnerabilityScanner").ToArray();
        }

        if (_stateMachine.MalwareScannerState == ThreatProtectionFeatureState.Started)
        {
            activeSubFeatures = activeSubFeatures.Append("MalwareScanner").ToArray();
            // DoubleExtensionChecker has no state of its own here and is reported together with
            // MalwareScanner.
            activeSubFeatures = activeSubFeatures.Append("DoubleExtensionChecker").ToArray();
        }

        if (_stateMachine.CloudBasedThreatScannerState == ThreatProtectionFeatureState.Started)
        {
            activeSubFeatures = activeSubFeatures.Append("CloudBasedThreatScanner").ToArray();
        }

        if (_antiMalwareSettings.CurrentValue.AutoDeleteMaliciousFilesEnabled)
        {
            activeSubFeatures = activeSubFeatures.Append("MalwareAutoDelete").ToArray();
        }

        return GenerateMeta("AntiMalware", activeSubFeatures);
    }

    private string GenerateAdvancedBrowsingProtectionMetadata()
    {
        if (_stateMachine.AdvancedBrowsingProtectionState != ThreatProtectionFeatureState.Started)
        {
            return string.Empty;
        }

        var activeSubFeatures = Array.Empty<string>();
        if (_stateMachine.MaliciousWebsiteBlockerState == ThreatProtectionFeatureState.Started)
        {
            activeSubFeatures = activeSubFeatures.Append("MaliciousWebsiteBlocker").ToArray();
        }

        if (_stateMachine.ScamAndFraudAlertState == ThreatProtectionFeatureState.Started)
        {
            activeSubFeatures = activeSubFeatures.Append("ScamFraudAlert").ToArray();
        }

        if (_stateMachine.SearchResultsSafetyIndicatorState == ThreatProtectionFeatureState.Started)
        {
            activeSubFeatures = activeSubFeatures.Append("SearchResultsSafetyIndicator").ToArray();
        }

        if (_stateMachine.CryptoWalletAddressCheckerState == ThreatProtectionFeatureState.Started)
        {
            activeSubFeatures = activeSubFeatures.Append("CryptoWalletAddressChecker").ToArray();
        }

        if (_stateMachine.SessionHijackState == ThreatProtectionFeatureState.Started)
        {
            activeSubFeatures = activeSubFeatures.Append("SessionHijack").ToArray();
        }

        if (_stateMachine.EmailProtectionState == ThreatProtectionFeatureState.Started)
        {
            // EmailProtectionState is reported under the name MailGuardian.
            activeSubFeatures = activeSubFeatures.Append("MailGuardian").ToArray();
        }

        return GenerateMeta("AdvancedBrowsingProtection", activeSubFeatures);
    }

    private string GenerateAdTrackerBlockerMetadata()
    {
        // Same pattern as the other features: nothing when the parent is not Started, otherwise
        // its started sub-features in order.
        if (_stateMachine.AdAndTrackerBlockerState != ThreatProtectionFeatureState.Started)
        {
            return string.Empty;
        }

        var activeSubFeatures = Array.Empty<string>();
        if (_stateMachine.AdBlockerState == ThreatProtectionFeatureState.Started)
        {
            activeSubFeatures = activeSubFeatures.Append("AdBlocker").ToArray();
        }

        if (_stateMachine.TrackerBlockerState == ThreatProtectionFeatureState.Started)
        {
            activeSubFeatures = activeSubFeatures.Append("TrackerBlocker").ToArray();
        }

        if (_stateMachine.UrlCleanerState == ThreatProtectionFeatureState.Started)
        {
            activeSubFeatures = activeSubFeatures.Append("URLCleaner").ToArray();
        }

        return GenerateMeta("AdTrackerBlocker", activeSubFeatures);
    }

    /// <summary>
    /// Formats one entry as the parent, a colon, the comma-joined names, then a semicolon and a
    /// space. A started parent with no started sub-features gives, for example, "AdTrackerBlocker:;
    /// ".
    /// </summary>
    private static string GenerateMeta(string parent, System.Collections.Generic.IEnumerable<string> subFeatures)
    {
        return $"{parent}:{string.Join(",", subFeatures)}; ";
    }

    /// <summary>
    /// Detaches the property-change handler and both pub-sub subscriptions, so those sources
    /// trigger no further regenerations.
    /// </summary>
    public void Dispose()
    {
        PropertyChangedEventManager.RemoveHandler(_stateMachine, HandleThreatProtectionStateChanged, string.Empty);
        _eventTarget.Unsubscribe<CyberSecStateChangeRequested>(OnDnsFilteringChanged);
        _eventTarget.Unsubscribe<SecurityContextChanged>(OnUserChanged);
    }
}
