/*
 * Backs the advanced browsing protection features list. Four toggle commands and one resume
 * command all send their changes through the shared state machine. Two availability flags are read
 * from feature configuration each time the screen activates. Each toggle asks
 * FeatureToggleActionResolver for the action that fits the feature's current state, reports that
 * action as analytics, then awaits ExecuteStateChange with a user-interaction trigger. All
 * commands are built once in the constructor, so bindings always see the same instances.
 */
#nullable disable

using BrareVan.UI.Commands;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Commands;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdvancedBrowsingProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using global::LorbeRel.Core.Enums;
using global::LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Features.AdvancedBrowsingProtection;

public class FeaturesListViewModel : Screen
{
    private readonly IThreatProtectionFeatureConfig _featureConfig;
    private readonly IEventFacade _eventFacade;

    /// <summary>
    /// Set only by CheckScamDetectionAvailability. The equality guard skips the change notification
    /// when the value is unchanged, so repeated activations with the same config raise nothing.
    /// </summary>
    private bool _scamDetectionAvailable;
    public bool ScamDetectionAvailable
    {
        get => _scamDetectionAvailable;

        set
        {
            if (_scamDetectionAvailable == value)
            {
                return;
            }

            _scamDetectionAvailable = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Set only by CheckPreemptiveScanAvailability, with the same equality guard as
    /// ScamDetectionAvailable.
    /// </summary>
    private bool _preemptiveScanAvailable;
    public bool PreemptiveScanAvailable
    {
        get => _preemptiveScanAvailable;

        set
        {
            if (_preemptiveScanAvailable == value)
            {
                return;
            }

            _preemptiveScanAvailable = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Each toggle reads the current state of its feature from here before resolving an action.
    /// </summary>
    public IThreatProtectionStateMachine StateMachine { get; }

    /// <summary>
    /// Flipped only by ToggleExpand in this class. The setter notifies only on a real change.
    /// </summary>
    private bool _isExpanded;

    public bool IsExpanded
    {
        get => _isExpanded;

        set
        {
            if (_isExpanded == value)
            {
                return;
            }

            _isExpanded = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Every command delegate takes a CancellationToken, and every delegate here is an async method
    /// on this class.
    /// </summary>
    public FeaturesListViewModel(IThreatProtectionFeatureConfig featureConfig, IThreatProtectionStateMachine stateMachine, ICommandFactory commandFactory, IEventFacade eventFacade)
    {
        _featureConfig = featureConfig;
        _eventFacade = eventFacade;

        StateMachine = stateMachine;

        ResumeFeatureCommand = commandFactory.Create("ResumeFeatureCommand", ResumeFeature);
        ToggleFeatureCommand = commandFactory.Create("ToggleFeatureCommand", ToggleFeature);
        ToggleMaliciousWebsiteBlockerCommand = commandFactory.Create("ToggleMaliciousWebsiteBlockerCommand", ToggleMaliciousWebsiteBlocker);
        ToggleScamDetectionCommand = commandFactory.Create("ToggleScamDetectionCommand", ToggleScamDetection);
        TogglePreemptiveScanCommand = commandFactory.Create("TogglePreemptiveScanCommand", TogglePreemptiveScan);
    }

    private IAsyncRelayCommand _resumeFeatureCommand;

    /// <summary>
    /// Init-only, so the guard and notification run once, when the constructor assigns the command.
    /// The four toggle command properties below follow the same pattern.
    /// </summary>
    public IAsyncRelayCommand ResumeFeatureCommand
    {
        get => _resumeFeatureCommand;
        private init
        {
            if (Equals(_resumeFeatureCommand, value))
            {
                return;
            }

            _resumeFeatureCommand = value;
            NotifyOfPropertyChange();
        }
    }

    private IAsyncRelayCommand _toggleFeatureCommand;

    public IAsyncRelayCommand ToggleFeatureCommand
    {
        get => _toggleFeatureCommand;
        private init
        {
            if (Equals(_toggleFeatureCommand, value))
            {
                return;
            }

            _toggleFeatureCommand = value;
            NotifyOfPropertyChange();
        }
    }

    private IAsyncRelayCommand _toggleMaliciousWebsiteBlockerCommand;

    public IAsyncRelayCommand ToggleMaliciousWebsiteBlockerCommand
    {
        get => _toggleMaliciousWebsiteBlockerCommand;
        private init
        {
            if (Equals(_toggleMaliciousWebsiteBlockerCommand, value))
            {
                return;
            }

            _toggleMaliciousWebsiteBlockerCommand = value;
            NotifyOfPropertyChange();
        }
    }

    private IAsyncRelayCommand _toggleScamDetectionCommand;

    public IAsyncRelayCommand ToggleScamDetectionCommand
    {
        get => _toggleScamDetectionCommand;
        private init
        {
            if (Equals(_toggleScamDetectionCommand, value))
            {
                return;
            }

            _toggleScamDetectionCommand = value;
            NotifyOfPropertyChange();
        }
    }

    private IAsyncRelayCommand _togglePreemptiveScanCommand;

    public IAsyncRelayCommand TogglePreemptiveScanCommand
    {
        get => _togglePreemptiveScanCommand;
        private init
        {
            if (Equals(_togglePreemptiveScanCommand, value))
            {
                return;
            }

            _togglePreemptiveScanCommand = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// A call on a collapsed list expands it, and a second call collapses it again.
    /// </summary>
    public void ToggleExpand()
    {
        IsExpanded = !IsExpanded;
    }

    /// <summary>
    /// The item name depends only on the resolved action. A Disable action is reported as
    /// advanced_browsing_protection_on, and any other action as advanced_browsing_protection_off.
    /// Analytics is sent before the state change is awaited, so the event is published even if
    /// ExecuteStateChange throws.
    /// </summary>
    private async Task ToggleFeature(CancellationToken token)
    {
        var action = FeatureToggleActionResolver.Resolve(StateMachine.AdvancedBrowsingProtectionState);

        var itemName = action == ExecuteAction.Disable
            ? "advanced_browsing_protection_on"
            : "advanced_browsing_protection_off";
        SendAnalytics(itemName);

        await StateMachine.ExecuteStateChange(new AdvancedBrowsingProtectionAction(), action, true, trigger: ThreatProtectionFeatureTrigger.UserInteraction);
    }

    /// <summary>
    /// Same steps as ToggleFeature, driven by MaliciousWebsiteBlockerState and
    /// MaliciousWebsiteBlockerAction.
    /// </summary>
    private async Task ToggleMaliciousWebsiteBlocker(CancellationToken token)
    {
        var action = FeatureToggleActionResolver.Resolve(StateMachine.MaliciousWebsiteBlockerState);

        var itemName = action == ExecuteAction.Disable
            ? "malicious_website_blocker_on"
            : "malicious_website_blocker_off";
        SendAnalytics(itemName);

        await StateMachine.ExecuteStateChange(new MaliciousWebsiteBlockerAction(), action, true, trigger: ThreatProtectionFeatureTrigger.UserInteraction);
    }

    /// <summary>
    /// Same steps as ToggleFeature. Here ScamAndFraudAlertState and ScamAndFraudAlertAction back
    /// the scam detection toggle.
    /// </summary>
    private async Task ToggleScamDetection(CancellationToken token)
    {
        var action = FeatureToggleActionResolver.Resolve(StateMachine.ScamAndFraudAlertState);

        var itemName = action == ExecuteAction.Disable
            ? "scam_detection_on"
            : "scam_detection_off";
        SendAnalytics(itemName);

        await StateMachine.ExecuteStateChange(new ScamAndFraudAlertAction(), action, true, trigger: ThreatProtectionFeatureTrigger.UserInteraction);
    }

    /// <summary>
    /// The preemptive scan toggle reads SearchResultsSafetyIndicatorState and drives
    /// SearchResultsSafetyIndicatorAction, using the analytics pattern of ToggleFeature.
    /// </summary>
    private async Task TogglePreemptiveScan(CancellationToken token)
    {
        var action = FeatureToggleActionResolver.Resolve(StateMachine.SearchResultsSafetyIndicatorState);

        var itemName = action == ExecuteAction.Disable
            ? "preemtive_scan_on"
            : "preemtive_scan_off";
        SendAnalytics(itemName);

        await StateMachine.ExecuteStateChange(new SearchResultsSafetyIndicatorAction(), action, true, trigger: ThreatProtectionFeatureTrigger.UserInteraction);
    }

    /// <summary>
    /// Always requests Resume on the whole advanced browsing protection feature. It skips the
    /// resolver, sends no analytics, and passes false as the third argument where every toggle
    /// passes true.
    /// </summary>
    private async Task ResumeFeature(CancellationToken token)
    {
        await StateMachine.ExecuteStateChange(new AdvancedBrowsingProtectionAction(), ExecuteAction.Resume, false, trigger: ThreatProtectionFeatureTrigger.UserInteraction);
    }

    /// <summary>
    /// Availability is refreshed before base activation. If a configuration call throws, the
    /// exception propagates and base.OnActivateAsync is not reached.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await CheckFeaturesAvailabilities();

        await base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// The checks run one after the other. If the scam detection check throws, the preemptive scan
    /// flag keeps its previous value.
    /// </summary>
    public async Task CheckFeaturesAvailabilities()
    {
        await CheckScamDetectionAvailability();
        await CheckPreemptiveScanAvailability();
    }

    public async Task CheckScamDetectionAvailability()
    {
        var available = await _featureConfig.IsScamDetectionEnabled();
        ScamDetectionAvailable = available;
    }

    public async Task CheckPreemptiveScanAvailability()
    {
        var available = await _featureConfig.IsPreemptiveScanEnabled();
        PreemptiveScanAvailable = available;
    }

    /// <summary>
    /// All toggles share the TOGGLE item type and the advanced_browsing_protection_index screen
    /// name. The publish is not awaited.
    /// </summary>
    private void SendAnalytics(string itemName)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.TOGGLE, itemName, "advanced_browsing_protection_index"));
    }
}
