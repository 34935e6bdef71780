/*
 * Exposes the combined run states of the threat-protection features as coarser UI states, and runs
 * state-change actions through strategies that are chosen per action. Each state property reads
 * the shared feature-state object and passes the value through Map, and property-change
 * subscriptions are forwarded straight to that same object. ExecuteStateChange resolves a strategy
 * for the action, logs the current state set, runs the strategy and logs again on exit.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using ThreatProtection.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;

public class ThreatProtectionStateMachine(IStrategyResolver strategyResolver,
    ThreatProtectionFeatureStates threatProtectionFeatureStates,
    ILogger<ThreatProtectionStateMachine> logger) : IThreatProtectionStateMachine, INotifyPropertyChanged
{
    private readonly IStrategyResolver _strategyResolver = strategyResolver;
    private readonly ThreatProtectionFeatureStates _threatProtectionFeatureStates = threatProtectionFeatureStates;
    private readonly ILogger<ThreatProtectionStateMachine> _logger = logger;

    /// <summary>
    /// Change notifications are those of the feature states, under the same property names.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
        // Handlers are stored on the feature-state object itself, so this class keeps no handler
        // list of its own. Removing a handler works only for the delegate that was added here.
        add => _threatProtectionFeatureStates.PropertyChanged += value;
        remove => _threatProtectionFeatureStates.PropertyChanged -= value;
    }

    /// <summary>
    /// Each getter maps the current value again on every read, so nothing is cached and the result
    /// always follows the feature-state object.
    /// </summary>
    public ThreatProtectionFeatureState AntiMalwareState => Map(_threatProtectionFeatureStates.AntiMalwareState);
    public ThreatProtectionFeatureState AdvancedBrowsingProtectionState => Map(_threatProtectionFeatureStates.AdvancedBrowsingProtectionState);
    public ThreatProtectionFeatureState AdAndTrackerBlockerState => Map(_threatProtectionFeatureStates.AdAndTrackerBlockerState);
    public ThreatProtectionFeatureState VulnerabilityScannerState => Map(_threatProtectionFeatureStates.VulnerabilityScannerState);
    public ThreatProtectionFeatureState MalwareScannerState => Map(_threatProtectionFeatureStates.MalwareScannerState);
    public ThreatProtectionFeatureState CloudBasedThreatScannerState => Map(_threatProtectionFeatureStates.CloudBasedThreatScannerState);
    public ThreatProtectionFeatureState MaliciousWebsiteBlockerState => Map(_threatProtectionFeatureStates.MaliciousWebsiteBlockerState);
    public ThreatProtectionFeatureState ScamAndFraudAlertState => Map(_threatProtectionFeatureStates.ScamAndFraudAlertState);
    public ThreatProtectionFeatureState SearchResultsSafetyIndicatorState => Map(_threatProtectionFeatureStates.SearchResultsSafetyIndicatorState);
    public ThreatProtectionFeatureState CryptoWalletAddressCheckerState => Map(_threatProtectionFeatureStates.CryptoWalletAddressCheckerState);
    public ThreatProtectionFeatureState SessionHijackState => Map(_threatProtectionFeatureStates.SessionHijackState);
    public ThreatProtectionFeatureState EmailProtectionState => Map(_threatProtectionFeatureStates.EmailProtectionState);
    public ThreatProtectionFeatureState AdBlockerState => Map(_threatProtectionFeatureStates.AdBlockerState);
    public ThreatProtectionFeatureState TrackerBlockerState => Map(_threatProtectionFeatureStates.TrackerBlockerState);
    public ThreatProtectionFeatureState CookieBannerHiderState => Map(_threatProtectionFeatureStates.CookieBannerHiderState);
    public ThreatProtectionFeatureState UrlCleanerState => Map(_threatProtectionFeatureStates.UrlCleanerState);

    /// <summary>
    /// The pause durations are plain settable values that nothing in this class reads.
    /// </summary>
    public TimeSpan AntiMalwarePauseDuration { get; set; }
    public TimeSpan AdvancedBrowsingProtectionPauseDuration { get; set; }
    public TimeSpan AdAndTrackerBlockerPauseDuration { get; set; }

    /// <summary>
    /// The whole sequence runs inside Task.Run on a thread-pool thread, and the bool that the
    /// strategy returns is passed back unchanged. If Resolve or Execute throws, the exception
    /// reaches the caller through the awaited task and the exit log is not written.
    /// </summary>
    public async Task<bool> ExecuteStateChange(IThreatProtectionStateMachineAction featureAction,
        Strategy.ExecuteAction action,
        ThreatProtectionFeatureTrigger callerOrigin)
    {
        return await Task.Run(async () =>
        {
            var strategy = await _strategyResolver.Resolve(featureAction);

            // Logs a snapshot of all feature states taken before the strategy runs, so the log
            // shows the state each action started from.
            _logger.LogInformation("[{Strategy}] '{ActionVerb}' entering {ActionName},  {TPFeatureSetState}", strategy.GetType().Name, action, featureAction.GetType().Name, _threatProtectionFeatureStates.ToStateSet());

            var result = await strategy.Execute(action, callerOrigin);

            _logger.LogInformation("[{Strategy}] '{ActionVerb}' exiting {ActionName}", strategy.GetType().Name, action, featureAction.GetType().Name);

            return result;
        });
    }

    /// <summary>
    /// Running, Started, On and Enabled map to Started, and Stopped, Off and Disabled map to
    /// Disabled. Any other run state, including a member added to the enum later, falls to Pending.
    /// For example, Off maps to Disabled and Enabled maps to Started.
    /// </summary>
    private static ThreatProtectionFeatureState Map(TpFeatureRunState state) => state switch
    {
        TpFeatureRunState.Running or TpFeatureRunState.Started or TpFeatureRunState.On or TpFeatureRunState.Enabled => ThreatProtectionFeatureState.Started,
        TpFeatureRunState.Stopped or TpFeatureRunState.Off or TpFeatureRunState.Disabled => ThreatProtectionFeatureState.Disabled,
        _ => ThreatProtectionFeatureState.Pending,
    };
}
