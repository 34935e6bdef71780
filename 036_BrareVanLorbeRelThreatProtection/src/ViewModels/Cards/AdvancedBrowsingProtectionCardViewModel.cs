/*
 * Backs the advanced browsing protection card on the dashboard. It drives that feature through the
 * shared state machine with AdvancedBrowsingProtectionAction and the matching ExecuteAction for
 * on, off, pause and resume. The protected overrides are the hooks that the PausableFeatureScreen
 * base calls. They cover the state change itself, analytics, the user-journey log and the saved
 * preferred pause option. Changes to the malicious website, scam and fraud, and search result
 * indicator states are forwarded as a change to SubFeaturesStates.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.UI.Localization.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdvancedBrowsingProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using System.ComponentModel;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Cards;

public sealed class AdvancedBrowsingProtectionCardViewModel : PausableFeatureScreen
{
    private readonly INavigationService _navigationService;
    private readonly IAppSettings _appSettings;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly ILogger<AdvancedBrowsingProtectionCardViewModel> _logger;

    /// <summary>
    /// This is the same instance the constructor subscribes to, and all state changes and
    /// sub-feature reads go through it.
    /// </summary>
    public IThreatProtectionStateMachine StateMachine { get; }

    public AdvancedBrowsingProtectionCardViewModel(
        IThreatProtectionStateMachine stateMachine,
        INavigationService navigationService,
        IThreatProtectionAnalytics tpAnalytics,
        IAppSettings appSettings,
        IThreatProtectionPauseHelper threatProtectionPauseHelper,
        ITranslationProvider translationProvider,
        IThreatProtectionAnalytics analytics,
        ILogger<AdvancedBrowsingProtectionCardViewModel> logger)
        : base(threatProtectionPauseHelper, translationProvider, tpAnalytics, logger)
    {
        _navigationService = navigationService;
        _appSettings = appSettings;
        _analytics = analytics;
        _logger = logger;
        StateMachine = stateMachine;
        // Uses the weak-event manager with a property-name filter, so only the three listed
        // sub-feature properties raise SubFeaturesStates. Other state machine changes are ignored
        // here. The cast throws if the instance does not implement INotifyPropertyChanged.
        PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)StateMachine,
            (_, _) => NotifyOfPropertyChange(nameof(SubFeaturesStates)), nameof(IThreatProtectionStateMachine.MaliciousWebsiteBlockerState));
        PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)StateMachine,
            (_, _) => NotifyOfPropertyChange(nameof(SubFeaturesStates)), nameof(IThreatProtectionStateMachine.ScamAndFraudAlertState));
        PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)StateMachine,
            (_, _) => NotifyOfPropertyChange(nameof(SubFeaturesStates)), nameof(IThreatProtectionStateMachine.SearchResultsSafetyIndicatorState));
    }

    /// <summary>
    /// Navigation is started but not awaited; SafeIgnore is applied to the returned task before the
    /// index analytics event is sent.
    /// </summary>
    public void OpenFeature()
    {
        _navigationService.NavigateToAdvancedBrowsingProtectionTab(false).SafeIgnore();
        SendAnalytics("advanced_browsing_protection_card", "advanced_browsing_protection_index");
    }

    protected override void FireUserJourneyEvent(int minutes) =>
        _logger.LogUserJourneyEvent(UserJourney.AdvancedBrowsingProtectionPausedFor(minutes));

    /// <summary>
    /// A fresh array in a fixed order (malicious website, scam and fraud, search result indicator)
    /// is built on each read. Raising SubFeaturesStates is what makes a binding pick up a changed
    /// entry.
    /// </summary>
    public ThreatProtectionFeatureState[] SubFeaturesStates => [
        StateMachine.MaliciousWebsiteBlockerState,
        StateMachine.ScamAndFraudAlertState,
        StateMachine.SearchResultsSafetyIndicatorState
    ];

    /// <summary>
    /// GetPreferredPausedDuration reads this field back, so saving and reading form a round trip
    /// through the app settings.
    /// </summary>
    protected override void SaveLastKnownPauseDuration(ThreatProtectionPauseButtonEntry item)
    {
        _appSettings.Save<ThreatProtectionSettings>(s => s.AdvancedBrowsingProtectionPreferredPauseButtonOption = item.Duration);
    }

    /// <summary>
    /// Turn on and off pass true as the third argument, and pause and resume pass false. Each uses
    /// the user-initiated primary-feature trigger.
    /// </summary>
    protected override Task<bool> TurnOnInternal()
    {
        return StateMachine.ExecuteStateChange(
            new AdvancedBrowsingProtectionAction(),
            ExecuteAction.Start,
            true,
            ThreatProtectionFeatureTrigger.UserInitiatedForPrimaryFeature);
    }

    protected override Task<bool> TurnOffInternal()
    {
        return StateMachine.ExecuteStateChange(
            new AdvancedBrowsingProtectionAction(),
            ExecuteAction.Stop,
            true,
            ThreatProtectionFeatureTrigger.UserInitiatedForPrimaryFeature);
    }

    protected override Task<bool> ResumeInternal()
    {
        return StateMachine.ExecuteStateChange(
            new AdvancedBrowsingProtectionAction(),
            ExecuteAction.Resume,
            false,
            ThreatProtectionFeatureTrigger.UserInitiatedForPrimaryFeature);
    }

    protected override Task<bool> PauseInternal(TimeSpan duration)
    {
        // The pause length is stored on the state machine first and also set on the action's
        // Duration, so both carry the same value during the change.
        StateMachine.AdvancedBrowsingProtectionPauseDuration = duration;
        return StateMachine.ExecuteStateChange(
            new AdvancedBrowsingProtectionAction { Duration = duration },
            ExecuteAction.Pause,
            false,
            ThreatProtectionFeatureTrigger.UserInitiatedForPrimaryFeature);
    }

    protected override void SendTurnOnAnalytics() =>
        SendAnalytics("advanced_browsing_protection_card", "advanced_browsing_protection_turn_on");

    protected override void SendTurnOffAnalytics() =>
        SendAnalytics("advanced_browsing_protection_card", "advanced_browsing_protection_turn_off");

    /// <summary>
    /// Sends only the card and button names; the minutes argument is not forwarded here.
    /// </summary>
    protected override void SendPauseAnalytics(int minutes) =>
        _analytics.ButtonClicked("advanced_browsing_protection_card", "snooze");

    protected override void SendResumeAnalytics() =>
        SendAnalytics("advanced_browsing_protection_card", "resume");

    protected override int GetPreferredPausedDuration() =>
        _appSettings.Get<ThreatProtectionSettings>().AdvancedBrowsingProtectionPreferredPauseButtonOption;
}
