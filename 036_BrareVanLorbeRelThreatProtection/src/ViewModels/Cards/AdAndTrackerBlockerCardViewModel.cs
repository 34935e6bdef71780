/*
 * Backs the ad and tracker blocker card on the dashboard. Turning the feature on, off, paused or
 * resumed sends a new AdAndTrackerBlockerAction with the matching ExecuteAction to the shared
 * state machine. The protected overrides are hooks for the PausableFeatureScreen base, and the
 * pause preference read and write here go to the same settings field. The card also mirrors three
 * sub-feature states from the state machine. It re-announces SubFeaturesStates whenever any of
 * them changes, so bound views read it again.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.UI.Localization.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdAndTrackerBlocker;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using System.ComponentModel;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Cards;

public sealed class AdAndTrackerBlockerCardViewModel : PausableFeatureScreen
{
    private readonly INavigationService _navigationService;
    private readonly IAppSettings _appSettings;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly ILogger<AdAndTrackerBlockerCardViewModel> _logger;

    public AdAndTrackerBlockerCardViewModel(
        IThreatProtectionStateMachine stateMachine,
        INavigationService navigationService,
        IThreatProtectionAnalytics tpAnalytics,
        IAppSettings appSettings,
        IThreatProtectionPauseHelper threatProtectionPauseHelper,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider,
        IThreatProtectionAnalytics analytics,
        ILogger<AdAndTrackerBlockerCardViewModel> logger)
        : base(threatProtectionPauseHelper, translationProvider, tpAnalytics, logger)
    {
        _navigationService = navigationService;
        _appSettings = appSettings;
        _analytics = analytics;
        _logger = logger;
        StateMachine = stateMachine;
        // Each registration goes through WPF's weak-event manager and is filtered to one property
        // name, so only changes to AdBlockerState, TrackerBlockerState or UrlCleanerState raise
        // SubFeaturesStates. The cast throws InvalidCastException if the state machine instance
        // does not implement INotifyPropertyChanged.
        PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)StateMachine,
            (_, _) => NotifyOfPropertyChange(nameof(SubFeaturesStates)), nameof(IThreatProtectionStateMachine.AdBlockerState));
        PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)StateMachine,
            (_, _) => NotifyOfPropertyChange(nameof(SubFeaturesStates)), nameof(IThreatProtectionStateMachine.TrackerBlockerState));
        PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)StateMachine,
            (_, _) => NotifyOfPropertyChange(nameof(SubFeaturesStates)), nameof(IThreatProtectionStateMachine.UrlCleanerState));
    }

    public IThreatProtectionStateMachine StateMachine { get; }

    /// <summary>
    /// The navigation task gets SafeIgnore applied to it instead of being awaited, so the analytics
    /// call runs without waiting for the tab to open.
    /// </summary>
    public void OpenFeature()
    {
        _navigationService.NavigateToAdAndTrackerBlockerTab(false).SafeIgnore();
        SendAnalytics("ad_and_tracker_blocker_card", "ad_and_tracker_blocker_index");
    }

    /// <summary>
    /// Builds a new three-element array on every read, always in the order ad, tracker, URL
    /// cleaner. For example, after TrackerBlockerState changes, the handler above raises
    /// SubFeaturesStates and the binding gets a fresh array with the new tracker state at index 1.
    /// </summary>
    public ThreatProtectionFeatureState[] SubFeaturesStates => [
        StateMachine.AdBlockerState,
        StateMachine.TrackerBlockerState,
        StateMachine.UrlCleanerState
    ];

    /// <summary>
    /// Start and Stop pass true as the third argument, while Resume and Pause pass false. All four
    /// use the user-initiated primary-feature trigger and return the state machine's
    /// Task&lt;bool&gt; unchanged.
    /// </summary>
    protected override Task<bool> TurnOnInternal()
    {
        return StateMachine.ExecuteStateChange(
            new AdAndTrackerBlockerAction(),
            ExecuteAction.Start,
            true,
            ThreatProtectionFeatureTrigger.UserInitiatedForPrimaryFeature);
    }

    protected override Task<bool> TurnOffInternal()
    {
        return StateMachine.ExecuteStateChange(
            new AdAndTrackerBlockerAction(),
            ExecuteAction.Stop,
            true,
            ThreatProtectionFeatureTrigger.UserInitiatedForPrimaryFeature);
    }

    protected override Task<bool> ResumeInternal()
    {
        return StateMachine.ExecuteStateChange(
            new AdAndTrackerBlockerAction(),
            ExecuteAction.Resume,
            false,
            ThreatProtectionFeatureTrigger.UserInitiatedForPrimaryFeature);
    }

    protected override Task<bool> PauseInternal(TimeSpan duration)
    {
        // The duration is written to the state machine before the pause runs and is also carried
        // on the action, so both hold the same value while the change executes.
        StateMachine.AdAndTrackerBlockerPauseDuration = duration;
        return StateMachine.ExecuteStateChange(
            new AdAndTrackerBlockerAction { Duration = duration },
            ExecuteAction.Pause,
            false,
            ThreatProtectionFeatureTrigger.UserInitiatedForPrimaryFeature);
    }

    /// <summary>
    /// GetPreferredPausedDuration at the end reads this same settings field back, so the last saved
    /// option is what the base receives next time.
    /// </summary>
    protected override void SaveLastKnownPauseDuration(ThreatProtectionPauseButtonEntry item)
    {
        _appSettings.Save<ThreatProtectionSettings>(s => s.AdAndTrackerBlockerPreferredPauseButtonOption = item.Duration);
    }

    protected override void SendTurnOnAnalytics() =>
        SendAnalytics("ad_and_tracker_blocker_card", "ad_and_tracker_blocker_turn_on");

    protected override void SendTurnOffAnalytics() =>
        SendAnalytics("ad_and_tracker_blocker_card", "ad_and_tracker_blocker_turn_off");

    protected override void SendResumeAnalytics() =>
        SendAnalytics("ad_and_tracker_blocker_card", "resume");

    /// <summary>
    /// Calls ButtonClicked directly with the minute count as a third argument, instead of going
    /// through SendAnalytics.
    /// </summary>
    protected override void SendPauseAnalytics(int minutes) =>
        _analytics.ButtonClicked("ad_and_tracker_blocker_card", "snooze", minutes);

    protected override void FireUserJourneyEvent(int minutes) =>
        _logger.LogUserJourneyEvent(UserJourney.AdAndTrackerBlockerPausedFor(minutes));

    protected override int GetPreferredPausedDuration() =>
        _appSettings.Get<ThreatProtectionSettings>().AdAndTrackerBlockerPreferredPauseButtonOption;
}
