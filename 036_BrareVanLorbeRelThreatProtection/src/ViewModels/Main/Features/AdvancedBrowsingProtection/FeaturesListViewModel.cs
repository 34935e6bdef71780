/*
 * A Caliburn.Micro screen that lists browsing-protection features and lets the user toggle or
 * resume them. The constructor wraps each handler in an async command from the injected command
 * factory. Each toggle handler reads the feature's current state from the shared state machine and
 * resolves the target action from it. It then records an analytics slider click named after that
 * direction, and awaits the state machine's change with the plans-features-list trigger. On
 * activation, the scam-detection and preemptive-scan availability flags are refreshed from the
 * current options value before the base activation runs.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdvancedBrowsingProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.UI.Commands;
using Screen = Caliburn.Micro.Screen;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.AdvancedBrowsingProtection;

public class FeaturesListViewModel : Screen
{
    /// <summary>
    /// Held as a monitor rather than a snapshot, so each availability check reads CurrentValue and
    /// picks up reloaded configuration.
    /// </summary>
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _threatProtectionFeatureConfig;
    private readonly IThreatProtectionAnalytics _analytics;
    private bool _scamDetectionAvailable;

    public bool ScamDetectionAvailable
    {
        get => _scamDetectionAvailable;
        set
        {
            // The equality guard means assigning the same value raises no PropertyChanged, so
            // bound views only refresh on a real change; the other setters follow the same rule.
            if(_scamDetectionAvailable == value)
            {
                return;
            }

            _scamDetectionAvailable = value;
            NotifyOfPropertyChange(nameof(ScamDetectionAvailable));
        }
    }

    private bool _preemptiveScanAvailable;

    public bool PreemptiveScanAvailable
    {
        get => _preemptiveScanAvailable;
        set
        {
            if(_preemptiveScanAvailable == value)
            {
                return;
            }

            _preemptiveScanAvailable = value;
            NotifyOfPropertyChange(nameof(PreemptiveScanAvailable));
        }
    }

    /// <summary>
    /// Shared source of feature states that the toggle handlers read and the target that all state
    /// changes are sent to.
    /// </summary>
    public IThreatProtectionStateMachine StateMachine { get; }

    private bool _isExpanded;

    public bool IsExpanded
    {
        get => _isExpanded;
        set
        {
            if(_isExpanded == value)
            {
                return;
            }

            _isExpanded = value;
            NotifyOfPropertyChange(nameof(IsExpanded));
        }
    }

    public FeaturesListViewModel(
        IOptionsMonitor<ThreatProtectionFeatureConfig> threatProtectionFeatureConfig,
        IThreatProtectionStateMachine stateMachine,
        ICommandFactory commandFactory,
        IThreatProtectionAnalytics analytics)
    {
        _threatProtectionFeatureConfig = threatProtectionFeatureConfig;
        _analytics = analytics;
        StateMachine = stateMachine;
        // Each command is registered under its own property name; the handlers accept a
        // CancellationToken but do not read it.
        ResumeFeatureCommand = commandFactory.Create(nameof(ResumeFeatureCommand), ResumeFeature);
        ToggleFeatureCommand = commandFactory.Create(nameof(ToggleFeatureCommand), ToggleFeature);
        ToggleMaliciousWebsiteBlockerCommand = commandFactory.Create(
            nameof(ToggleMaliciousWebsiteBlockerCommand),
            ToggleMaliciousWebsiteBlocker);
        ToggleScamDetectionCommand = commandFactory.Create(nameof(ToggleScamDetectionCommand), ToggleScamDetection);
        TogglePreemptiveScanCommand = commandFactory.Create(nameof(TogglePreemptiveScanCommand), TogglePreemptiveScan);
    }

    public IAsyncRelayCommand ResumeFeatureCommand { get; private init; }
    public IAsyncRelayCommand ToggleFeatureCommand { get; private init; }
    public IAsyncRelayCommand ToggleMaliciousWebsiteBlockerCommand { get; private init; }
    public IAsyncRelayCommand ToggleScamDetectionCommand { get; private init; }
    public IAsyncRelayCommand TogglePreemptiveScanCommand { get; private init; }

    public void ToggleExpand()
    {
        // Flipping always changes the value, so every call raises a change notification.
        IsExpanded = !IsExpanded;
    }

    private async Task ToggleFeature(CancellationToken token)
    {
        // Only a resolved TurnOn yields the "_on" item name; any other action the resolver returns
        // is reported as "_off".
        var targetAction = FeatureToggleActionResolver.Resolve(StateMachine.AdvancedBrowsingProtectionState);
        var itemName = targetAction == ExecuteAction.TurnOn
            ? "advanced_browsing_protection_on"
            : "advanced_browsing_protection_off";
        // Analytics is sent before the state change is attempted, so the click is recorded even if
        // the change later fails or throws.
        SendAnalytics(itemName);

        // Awaiting keeps the async command in its executing state until the state machine has
        // finished the change.
        await StateMachine.ExecuteStateChange(
            new AdvancedBrowsingProtectionAction(),
            targetAction,
            true,
            ThreatProtectionFeatureTrigger.PlansFeaturesList);
    }

    private async Task ToggleMaliciousWebsiteBlocker(CancellationToken token)
    {
        // Same pattern as ToggleFeature, but driven by the malicious website blocker state and
        // action.
        var targetAction = FeatureToggleActionResolver.Resolve(StateMachine.MaliciousWebsiteBlockerState);
        var itemName = targetAction == ExecuteAction.TurnOn
            ? "malicious_website_blocker_on"
            : "malicious_website_blocker_off";
        SendAnalytics(itemName);

        await StateMachine.ExecuteStateChange(
            new MaliciousWebsiteBlockerAction(),
            targetAction,
            true,
            ThreatProtectionFeatureTrigger.PlansFeaturesList);
    }

    private async Task ToggleScamDetection(CancellationToken token)
    {
        // The scam-and-fraud-alert state drives this toggle, while analytics reports it under scam
        // detection names.
        var targetAction = FeatureToggleActionResolver.Resolve(StateMachine.ScamAndFraudAlertState);
        var itemName = targetAction == ExecuteAction.TurnOn
            ? "scam_detection_on"
            : "scam_detection_off";
        SendAnalytics(itemName);

        await StateMachine.ExecuteStateChange(
            new ScamAndFraudAlertAction(),
            targetAction,
            true,
            ThreatProtectionFeatureTrigger.PlansFeaturesList);
    }

    private async Task TogglePreemptiveScan(CancellationToken token)
    {
        // The search-results safety indicator state drives this toggle, which analytics reports
        // under preemptive scan names.
        var targetAction = FeatureToggleActionResolver.Resolve(StateMachine.SearchResultsSafetyIndicatorState);
        var itemName = targetAction == ExecuteAction.TurnOn
            ? "preemtive_scan_on"
            : "preemtive_scan_off";
        SendAnalytics(itemName);

        await StateMachine.ExecuteStateChange(
            new SearchResultsSafetyIndicatorAction(),
            targetAction,
            true,
            ThreatProtectionFeatureTrigger.PlansFeaturesList);
    }

    private async Task ResumeFeature(CancellationToken token)
    {
        // Resume targets the advanced browsing protection action unconditionally, sends no
        // analytics, and passes false as the third argument where the toggles pass true.
        await StateMachine.ExecuteStateChange(
            new AdvancedBrowsingProtectionAction(),
            ExecuteAction.Resume,
            false,
            ThreatProtectionFeatureTrigger.PlansFeaturesList);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Availability is set before base activation, so the flags already hold config values when
        // the screen becomes active.
        await CheckFeaturesAvailabilities();
        await base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Runs the two checks one after the other; both finish synchronously, so the awaits add no
    /// real waiting.
    /// </summary>
    public async Task CheckFeaturesAvailabilities()
    {
        await CheckScamDetectionAvailability();
        await CheckPreemptiveScanAvailability();
    }

    public Task CheckScamDetectionAvailability()
    {
        // Reads CurrentValue on each call, so calling this again after a configuration reload
        // updates the flag and its bindings.
        ScamDetectionAvailable = _threatProtectionFeatureConfig.CurrentValue.IsScamDetectionEnabled;
        return Task.CompletedTask;
    }

    public Task CheckPreemptiveScanAvailability()
    {
        PreemptiveScanAvailable = _threatProtectionFeatureConfig.CurrentValue.IsPreemptiveScanEnabled;
        return Task.CompletedTask;
    }

    private void SendAnalytics(string itemName)
    {
        // All toggles report under one shared screen identifier and differ only by item name; the
        // third argument is always null here.
        _analytics.SliderClicked(
            "advanced_browsing_protection_index",
            itemName,
            null);
    }
}
