/*
 * Backs the threat-protection overview tab. It shows per-feature statistics,
 * subscription-dependent banners and a pause/turn-off menu, and it sends on, resume, pause and
 * stop requests to the shared state machine, tagged with the Overview trigger. Statistics arrive
 * as ThreatProtectionStatistics events and are filtered again against the current feature states
 * on each activation. On activation it can ask for fresh web-protection statistics, fires a
 * file-history update, checks the subscription again and restores the saved pause option. Pause
 * entries are built once on initialization and rebuilt whenever the language changes; each time,
 * the saved duration is matched again against the new list.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using RalsaFen.Controls.Controls.Buttons;
using RalsaFen.Controls.Controls.Icons;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.InProcess.Autofac;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Settings.FeatureConfig;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.Notifications.Contracts.Settings;
using BrareVan.LorbeRel.Products.Contracts.FeatureDisplay;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.LorbeRel.Shell.Contracts.Settings;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages.Statistics;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Cards;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using BrareVan.UI.Localization.Interfaces;
using ThreatProtection.Contracts.Ipc.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.Overview;

/// <summary>
/// A Caliburn.Micro screen used as a tab. Through its two IEventHandler interfaces it also receives
/// statistics events and availability-changed events, handled by the Handle overloads at the end of
/// the class.
/// </summary>
public class OverviewViewModel : Screen,
    ITab,
    ISendAnalytics,
    IEventHandler<ThreatProtectionStatistics>,
    IEventHandler<ThreatProtectionAvailabilityChanged>
{
    /// <summary>
    /// The setter raises a change notification only when the key differs. The same pattern is used
    /// by every notifying property below.
    /// </summary>
    public ThreatProtectionTranslationKeys Title
    {
        get => _title;
        set
        {
            if (_title != value)
            {
                _title = value;
                NotifyOfPropertyChange();
            }
        }
    }

    public IconTypes Icon
    {
        get => _icon;
        set
        {
            if (_icon != value)
            {
                _icon = value;
                NotifyOfPropertyChange();
            }
        }
    }

    /// <summary>
    /// This list is replaced as a whole by FillPauseEntries. Equals on arrays compares references,
    /// so each newly generated array raises a notification even when its contents match the old
    /// one.
    /// </summary>
    public ThreatProtectionPauseButtonEntry[] PauseElementList
    {
        get => _pauseElementList;
        private set
        {
            if (!Equals(_pauseElementList, value))
            {
                _pauseElementList = value;
                NotifyOfPropertyChange();
            }
        }
    }

    /// <summary>
    /// The entry shown as selected in the pause menu. A click sets it, and so do activation and
    /// language changes by matching the saved duration; it becomes null when no entry in
    /// PauseElementList has that duration.
    /// </summary>
    public ThreatProtectionPauseButtonEntry? PreferredPauseButtonOption
    {
        get => _preferredPauseButtonOption;
        set
        {
            if (!Equals(_preferredPauseButtonOption, value))
            {
                _preferredPauseButtonOption = value;
                NotifyOfPropertyChange();
            }
        }
    }

    /// <summary>
    /// This screen conducts the view model (see the constructor), so it is activated and
    /// deactivated along with this tab.
    /// </summary>
    public DnsFilterViewModel DnsFilterViewModel { get; }

    public IThreatProtectionStateMachine StateMachine { get; }

    public IAsyncRelayCommand LearnMoreCommand { get; }

    public IAsyncRelayCommand TurnOnCommand { get; }

    public IAsyncRelayCommand ResumeCommand { get; }

    /// <summary>
    /// The user-journey event name that is logged when protection is turned off from this tab.
    /// </summary>
    private const string OverviewTpOffClickedEventName = "OverviewTpOffClicked";
    
    private readonly IThreatProtectionPauseHelper _threatProtectionPauseHelper;
    private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;
    private readonly IAppSettings _appSettings;
    private readonly ILogger<OverviewViewModel> _logger;
    private readonly INavigationService _navigationService;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IBrowser _browser;
    private readonly IEventFacade _eventFacade;
    private readonly IEventSource _eventSource;
    private readonly IOptionsMonitor<RemoteConfig> _remoteConfig;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;
    private ThreatProtectionPauseButtonEntry? _preferredPauseButtonOption;
    private ThreatProtectionTranslationKeys _title = ThreatProtectionTranslationKeys.ThreatProtectionOverviewTabTitle;
    private IconTypes _icon = IconTypes.BridaLia;
    private ThreatProtectionPauseButtonEntry[] _pauseElementList = [];

    /// <summary>
    /// Holds the result of the latest subscription check. It also gates IsQuarinorAiBannerVisible.
    /// </summary>
    public bool HasSubscription
    {
        get => _hasSubscription;
        set
        {
            if (_hasSubscription != value)
            {
                _hasSubscription = value;
                NotifyOfPropertyChange();
            }
        }
    }

    private bool _hasSubscription;

    /// <summary>
    /// Stores the dependencies, hooks language changes, builds each command through the factory
    /// under its own property name and makes this screen the conductor of the DNS filter view
    /// model.
    /// </summary>
    public OverviewViewModel(
        DnsFilterViewModel dnsFilterViewModel,
        IThreatProtectionStateMachine stateMachine,
        IThreatProtectionPauseHelper threatProtectionPauseHelper,
        ITranslationProvider translationProvider,
        IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck,
        IAppSettings appSettings,
        ILogger<OverviewViewModel> logger,
        ICommandFactory commandFactory,
        INavigationService navigationService,
        IThreatProtectionAnalytics analytics,
        IBrowser browser,
        IOptionsMonitor<RemoteConfig> remoteConfig,
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig,
        IEventSource eventSource,
        IEventFacade eventFacade)
    {
        DnsFilterViewModel = dnsFilterViewModel;
        StateMachine = stateMachine;
        _threatProtectionPauseHelper = threatProtectionPauseHelper;
        _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;
        _appSettings = appSettings;
        _logger = logger;
        _navigationService = navigationService;
        _analytics = analytics;
        _browser = browser;
        _eventSource = eventSource;
        _eventFacade = eventFacade;
        _remoteConfig = remoteConfig;
        _featureConfig = featureConfig;

        // Pause entries are generated for the current language, so a language switch rebuilds the
        // list and selects the saved option again in the new list.
        translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        TurnOnCommand = commandFactory.Create(nameof(TurnOnCommand), TurnOn);
        ResumeCommand = commandFactory.Create(nameof(ResumeCommand), Resume);
        NavigateToAntiMalwareCommand = commandFactory.Create(nameof(NavigateToAntiMalwareCommand), NavigateToAntiMalware);
        NavigateToAdvancedBrowsingProtectionCommand = commandFactory.Create(nameof(NavigateToAdvancedBrowsingProtectionCommand), NavigateToAdvancedBrowsingProtection);
        NavigateToAdAndTrackerBlockerCommand = commandFactory.Create(nameof(NavigateToAdAndTrackerBlockerCommand), NavigateToAdAndTrackerBlocker);
        LearnMoreCommand = commandFactory.Create(nameof(LearnMoreCommand), OpenLearnMorePageInBrowser);
        
        DnsFilterViewModel.ConductWith(this);
    }

    /// <summary>
    /// Deep-link arrivals are reported under a separate screen name, so they are counted apart from
    /// a normal tab selection.
    /// </summary>
    public void SendSelectionAnalytics(SelectionOrigin origin)
    {
        if (origin == SelectionOrigin.Deeplink)
        {
            _analytics.TabOrScreenShowed("v3", "threat_protection_dashboard_from_deeplink");
            return;
        }

        _analytics.TabOrScreenShowed("v3", "threat_protection_dashboard");
    }

    public void SendScreenShownAnalytics()
    {
    }

    /// <summary>
    /// Items that are not pause entries are ignored. The chosen entry is selected and its duration
    /// is saved before any state change, so the preference is kept even if that change throws.
    /// Example: Duration 15 saves 15 and pauses for 15 minutes, while Duration 0 saves 0 and turns
    /// protection off.
    /// </summary>
    public async Task OnItemClicked(ItemClickedRoutedEventArgs args)
    {
        if (args.Item is not ThreatProtectionPauseButtonEntry item)
        {
            return;
        }

        PreferredPauseButtonOption = item;
        SaveLastKnownPauseDuration(item);

        if (item.Duration == 0)
        {
            await TurnOff();
            return;
        }

        await Pause(item.Duration);
    }

    /// <summary>
    /// Caliburn runs this once, before the first activation. As a result the pause list already
    /// exists when OnActivateAsync calls UpdateDefaultPauseValue.
    /// </summary>
    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        FillPauseEntries();
        return base.OnInitializeAsync(cancellationToken);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Need to refresh overview data as this could be done from another tp tab
        if (StateMachine.AdvancedBrowsingProtectionState == ThreatProtectionFeatureState.On ||
            StateMachine.AdAndTrackerBlockerState == ThreatProtectionFeatureState.On)
        {
            // The request is awaited so that it is published before the local counts are refreshed
            // below. It is skipped when neither web feature is On.
            await _eventSource.Publish(new UpdateWebProtectionStatistics(), CancellationToken.None);
        }
        // The file-history update is not awaited; this activation does not wait for it.
        _eventFacade.PublishAndForget(new ThreatProtectionUpdateFileHistory());
        // The subscription is checked first, then the shown counts are filtered again, and then
        // the pause default is restored from settings.
        await UpdateSubscriptionAvailabilities();
        UpdateStatistics();
        UpdateDefaultPauseValue();

        await base.OnActivateAsync(cancellationToken);
    }
    
    /// <summary>
    /// HasSubscription is awaited first because the second banner depends on it. Both banners read
    /// the same feature-config flag. Example: with the flag on and no subscription, only
    /// IsCrowdStrikeBannerVisible is true.
    /// </summary>
    private async Task UpdateSubscriptionAvailabilities()
    {
        HasSubscription = await _threatProtectionAvailabilityCheck.HasValidSubscription();
        IsCrowdStrikeBannerVisible = _featureConfig.CurrentValue.ShowCrowdStrikeBanner;
        IsQuarinorAiBannerVisible = _featureConfig.CurrentValue.ShowCrowdStrikeBanner && HasSubscription;
    }

    /// <summary>
    /// The localized URL is read through IOptionsMonitor.CurrentValue at click time, so the current
    /// remote-config value is used rather than the value at construction.
    /// </summary>
    private async Task OpenLearnMorePageInBrowser(CancellationToken ct)
    {
        var currentLocalizedUri = _remoteConfig.CurrentValue.OverviewLearnMoreUrl.GetCurrent();

        _analytics.HyperlinkClicked("threat_protection_dashboard_v3", "learn_more");
        
        await _browser.Open(currentLocalizedUri);
    }

    /// <summary>
    /// Runs the values already on screen through ToDashIfNotRunning again, with the current feature
    /// states. A state change after the last statistics event is therefore reflected without new
    /// data. The ad and website counts each depend on two states.
    /// </summary>
    private void UpdateStatistics()
    {
        MaliciousFilesCount = MaliciousFilesCount.ToDashIfNotRunning(StateMachine.MalwareScannerState);
        VulnerableAppsCount = VulnerableAppsCount.ToDashIfNotRunning(StateMachine.VulnerabilityScannerState);
        BlockedAdsCount = BlockedAdsCount.ToDashIfNotRunning(StateMachine.AdBlockerState, StateMachine.TrackerBlockerState);
        UnblockedAdsCount = UnblockedAdsCount.ToDashIfNotRunning(StateMachine.AdBlockerState, StateMachine.TrackerBlockerState);
        BlockedWebsitesCount = BlockedWebsitesCount.ToDashIfNotRunning(StateMachine.MaliciousWebsiteBlockerState, StateMachine.ScamAndFraudAlertState);
        UnblockedWebsitesCount = UnblockedWebsitesCount.ToDashIfNotRunning(StateMachine.MaliciousWebsiteBlockerState, StateMachine.ScamAndFraudAlertState);
    }

    /// <summary>
    /// These counts are held as text because the values come from ToDashIfNotRunning. The ordinal
    /// comparison skips notifications when the text has not changed.
    /// </summary>
    public string BlockedAdsCount
    {
        get => _blockedAdsCount;
        set
        {
            if (!string.Equals(_blockedAdsCount, value, StringComparison.Ordinal))
            {
                _blockedAdsCount = value;
                NotifyOfPropertyChange();
            }
        }
    }

    public string UnblockedAdsCount
    {
        get => _unblockedAdsCount;
        set
        {
            if (!string.Equals(_unblockedAdsCount, value, StringComparison.Ordinal))
            {
                _unblockedAdsCount = value;
                NotifyOfPropertyChange();
            }
        }
    }

    public string BlockedWebsitesCount
    {
        get => _blockedWebsitesCount;
        set
        {
            if (!string.Equals(_blockedWebsitesCount, value, StringComparison.Ordinal))
            {
                _blockedWebsitesCount = value;
                NotifyOfPropertyChange();
            }
        }
    }

    public string UnblockedWebsitesCount
    {
        get => _unblockedWebsitesCount;
        set
        {
            if (!string.Equals(_unblockedWebsitesCount, value, StringComparison.Ordinal))
            {
                _unblockedWebsitesCount = value;
                NotifyOfPropertyChange();
            }
        }
    }

    public string MaliciousFilesCount
    {
        get => _maliciousFilesCount;
        set
        {
            if (!string.Equals(_maliciousFilesCount, value, StringComparison.Ordinal))
            {
                _maliciousFilesCount = value;
                NotifyOfPropertyChange();
            }
        }
    }

    public string VulnerableAppsCount
    {
        get => _vulnerableAppsCount;
        set
        {
            if (!string.Equals(_vulnerableAppsCount, value, StringComparison.Ordinal))
            {
                _vulnerableAppsCount = value;
                NotifyOfPropertyChange();
            }
        }
    }

    /// <summary>
    /// Stored as a number and set straight from the event, without the feature-state filtering
    /// applied to the text counts.
    /// </summary>
    public int QuarantinedMalwareCount
    {
        get => _quarantinedMalwareCount;
        set
        {
            if (_quarantinedMalwareCount != value)
            {
                _quarantinedMalwareCount = value;
                NotifyOfPropertyChange();
            }
        }
    }

    public ICommand ResetDefaultScreenCommand { get; }

    public bool IsCrowdStrikeBannerVisible
    {
        get => _isCrowdStrikeBannerVisible;
        set
        {
            if (_isCrowdStrikeBannerVisible != value)
            {
                _isCrowdStrikeBannerVisible = value;
                NotifyOfPropertyChange();
            }
        }
    }
    
    public bool IsQuarinorAiBannerVisible
    {
        get => _isQuarinorAiBannerVisible;
        set
        {
            if (_isQuarinorAiBannerVisible != value)
            {
                _isQuarinorAiBannerVisible = value;
                NotifyOfPropertyChange();
            }
        }
    }

    public IAsyncRelayCommand NavigateToAntiMalwareCommand { get; }

    public IAsyncRelayCommand NavigateToAdvancedBrowsingProtectionCommand { get; }

    public IAsyncRelayCommand NavigateToAdAndTrackerBlockerCommand { get; }

    /// <summary>
    /// The counts stay empty until UpdateStatistics or the first statistics event assigns them.
    /// </summary>
    private string _blockedAdsCount = string.Empty;
    private string _unblockedAdsCount = string.Empty;
    private string _blockedWebsitesCount = string.Empty;
    private string _unblockedWebsitesCount = string.Empty;
    private string _maliciousFilesCount = string.Empty;
    private string _vulnerableAppsCount = string.Empty;
    private int _quarantinedMalwareCount;
    private bool _isCrowdStrikeBannerVisible;
    private bool _isQuarinorAiBannerVisible;

    /// <summary>
    /// Each navigation method passes this view model's name as the origin of the tab switch. The
    /// cancellation token is not used.
    /// </summary>
    private Task NavigateToAntiMalware(CancellationToken ct)
    {
        return _navigationService.NavigateToAntiMalwareTab(nameof(OverviewViewModel));
    }

    private Task NavigateToAdvancedBrowsingProtection(CancellationToken ct)
    {
        return _navigationService.NavigateToAdvancedBrowsingProtectionTab(nameof(OverviewViewModel));
    }

    private Task NavigateToAdAndTrackerBlocker(CancellationToken ct)
    {
        return _navigationService.NavigateToAdAndTrackerBlockerTab(nameof(OverviewViewModel));
    }

    /// <summary>
    /// Start is one of the two actions that CanSaveUserSettings allows to save user settings.
    /// </summary>
    private async Task TurnOn(CancellationToken token)
    {
        _analytics.ButtonClicked("threat_protection_dashboard_v3", "turn_on");
        _logger.LogDebug("Turning on TP from overview...");
        await ExecuteStateMachineAction(ExecuteAction.Start);
    }

    /// <summary>
    /// Resume does not save user settings, because CanSaveUserSettings returns false for it.
    /// </summary>
    private async Task Resume(CancellationToken token)
    {
        _analytics.ButtonClicked("threat_protection_dashboard_v3", "resume");
        _logger.LogDebug("Resuming TP paused features from overview...");
        await ExecuteStateMachineAction(ExecuteAction.Resume);
    }

    /// <summary>
    /// Example: minutes 30 sends the analytics label "30mins" and passes a 30-minute TimeSpan to
    /// the state machine.
    /// </summary>
    private async Task Pause(int minutes)
    {
        _analytics.ButtonClicked("threat_protection_dashboard_v3", "snooze", $"{minutes}mins");
        var item = TimeSpan.FromMinutes(minutes);
        _logger.LogDebug("Pause TP from overview clicked, duration: {duration}", item);
        await ExecuteStateMachineAction(ExecuteAction.Pause, item);
    }

    private void FillPauseEntries()
    {
        // A new array from the helper each time; any previous selection is left untouched until
        // UpdateDefaultPauseValue runs.
        PauseElementList = _threatProtectionPauseHelper.GeneratePauseOptions();
    }

    /// <summary>
    /// The match is by duration, not by reference, so it still works after the list has been
    /// rebuilt. If no entry has the saved duration, the selection becomes null.
    /// </summary>
    private void UpdateDefaultPauseValue()
    {
        var preferredPauseDuration = GetPreferredPausedDuration();

        PreferredPauseButtonOption = PauseElementList.FirstOrDefault(x => x.Duration == preferredPauseDuration);
    }

    private int GetPreferredPausedDuration()
    {
        // Read on each call, so the latest value saved by SaveLastKnownPauseDuration is used.
        var settings = _appSettings.Get<ThreatProtectionSettings>();

        return settings.ThreatProtectionPreferredPauseButtonOption;
    }

    private void HandleLanguageChanged(object? sender, EventArgs args)
    {
        // The list must be refilled before reselecting, otherwise the selection would point at an
        // entry from the old list.
        FillPauseEntries();
        UpdateDefaultPauseValue();
    }

    private void SaveLastKnownPauseDuration(ThreatProtectionPauseButtonEntry item)
    {
        // Saves the duration rather than the entry, so the value can be matched against a list
        // that has been rebuilt or retranslated.
        _appSettings.Save<ThreatProtectionSettings>(s => s.ThreatProtectionPreferredPauseButtonOption = item.Duration);
    }

    private async Task TurnOff()
    {
        _analytics.ButtonClicked("threat_protection_dashboard_v3", "turn_off");
        _logger.LogUserJourneyEvent(OverviewTpOffClickedEventName);
        _logger.LogDebug("Turning off TP from overview...");
        // Stop saves user settings, like Start. Here the duration stays at its default of zero.
        await ExecuteStateMachineAction(ExecuteAction.Stop);
    }

    /// <summary>
    /// Every state change from this tab goes through here. The duration is wrapped in a feature
    /// action (zero unless the caller is Pause), the settings-save flag is derived from the action,
    /// and the change is tagged with the Overview trigger.
    /// </summary>
    private Task ExecuteStateMachineAction(ExecuteAction action, TimeSpan duration = default)
    {
        return StateMachine.ExecuteStateChange(
            new ThreatProtectionFeatureAction { Duration = duration },
            action,
            CanSaveUserSettings(action),
            ThreatProtectionFeatureTrigger.Overview);
    }

    /// <summary>
    /// The ad total adds ads and trackers, and the website total adds malicious websites and scam
    /// alerts. Example: 3 ads and 4 trackers give "7", which then passes through ToDashIfNotRunning
    /// with the ad-blocker and tracker-blocker states.
    /// </summary>
    public Task Handle(ThreatProtectionStatistics notification, CancellationToken cancellationToken)
    {
        MaliciousFilesCount = notification.DetectedMalwareCount.ToString().ToDashIfNotRunning(StateMachine.MalwareScannerState);
        QuarantinedMalwareCount = notification.QuarantinedMalwareCount;
        VulnerableAppsCount = notification.VulnerabilityDetectionAppsCount.ToString().ToDashIfNotRunning(StateMachine.VulnerabilityScannerState);
        BlockedAdsCount = (notification.WebProtectionStatistics.AdsCount + notification.WebProtectionStatistics.TrackersCount).ToString().ToDashIfNotRunning(StateMachine.AdBlockerState, StateMachine.TrackerBlockerState);
        UnblockedAdsCount = (notification.WebProtectionStatistics.AdsUnblockedCount + notification.WebProtectionStatistics.TrackersUnblockedCount).ToString().ToDashIfNotRunning(StateMachine.AdBlockerState, StateMachine.TrackerBlockerState);
        BlockedWebsitesCount = (notification.WebProtectionStatistics.MaliciousWebsitesCount + notification.WebProtectionStatistics.ScamAndFraudAlertCount).ToString().ToDashIfNotRunning(StateMachine.MaliciousWebsiteBlockerState, StateMachine.ScamAndFraudAlertState);
        UnblockedWebsitesCount = (notification.WebProtectionStatistics.MaliciousWebsitesUnblockedCount + notification.WebProtectionStatistics.ScamAndFraudAlertUnblockedCount).ToString().ToDashIfNotRunning(StateMachine.MaliciousWebsiteBlockerState, StateMachine.ScamAndFraudAlertState);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Only Start and Stop return true; Pause and Resume do not save user settings.
    /// </summary>
    private static bool CanSaveUserSettings(ExecuteAction action)
    {
        return action is ExecuteAction.Start or ExecuteAction.Stop;
    }

    /// <summary>
    /// Returns the localized alt text for the menu item, not a type name.
    /// </summary>
    public override string ToString()
    {
        return ThreatProtectionTranslationKeys.ThreatProtectionOverviewMenuItemAltText.GetEnumValue();
    }

    /// <summary>
    /// An availability change only triggers the subscription and banner refresh; the statistics and
    /// the pause list are left as they are.
    /// </summary>
    public async Task Handle(ThreatProtectionAvailabilityChanged notification, CancellationToken cancellationToken)
    {
        await UpdateSubscriptionAvailabilities();
    }
}
