/*
 * Backs the ad and tracker blocker screen. It shows four counters taken from incoming
 * ThreatProtectionStatistics messages and a list of pause options, and it exposes commands for the
 * user's actions. Turn on, resume, turn off, pause and the three per-feature toggles all end in
 * ExecuteStateMachineAction, which tags the change as a user event and decides whether user
 * settings may be saved. The chosen pause option is stored in app settings when clicked, and on
 * every activation the stored duration is used to preselect a matching entry. Each command handler
 * sends an analytics event before calling the state machine; the toggles send one only when the
 * resolved action is start or stop.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using RalsaFen.Controls.Controls.Buttons;
using RalsaFen.Controls.Controls.Icons;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages.Statistics;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdAndTrackerBlocker;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Cards;
using BrareVan.UI.Commands;


namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.AdAndTrackerBlocker
{
    /// <summary>
    /// Handle is the entry point for statistics messages. The counters show the latest message's
    /// web protection figures and do not add up over time.
    /// </summary>
    public class AdAndTrackerBlockerViewModel
        : Screen,
          ISendAnalytics,
          IEventHandler<ThreatProtectionStatistics>,
          INotificationHandler<ThreatProtectionStatistics>
    {
        private readonly IAppSettings _appSettings;
        private readonly ILogger<AdAndTrackerBlockerViewModel> _logger;
        private readonly IThreatProtectionPauseHelper _threatProtectionPauseHelper;
        private readonly INavigationService _navigationService;
        private readonly IThreatProtectionAnalytics _analytics;
        private readonly IBrowser _browser;
        private readonly IOptionsMonitor<RemoteConfig> _remoteConfig;
        private int _blockedAdCount;
        private int _blockedTrackerCount;
        private int _allowedAdCount;
        private int _allowedTrackerCount;

        /// <summary>
        /// Like the other bindable properties here, the setter raises a change notification only
        /// when the value actually differs.
        /// </summary>
        private ThreatProtectionTranslationKeys _title = ThreatProtectionTranslationKeys.AdAndTrackerBlockerTitle;

        public ThreatProtectionTranslationKeys Title
        {
            get => _title;
            set
            {
                if (_title == value) return;
                _title = value;
                NotifyOfPropertyChange();
            }
        }

        private IconTypes _icon = IconTypes.HomeAdTracker;

        public IconTypes Icon
        {
            get => _icon;
            set
            {
                if (_icon == value) return;
                _icon = value;
                NotifyOfPropertyChange();
            }
        }

        public IThreatProtectionStateMachine StateMachine { get; }

        /// <summary>
        /// Starts as an empty array, so bindings see no null before the first activation fills the
        /// list.
        /// </summary>
        private ThreatProtectionPauseButtonEntry[] _pauseElementList = Array.Empty<ThreatProtectionPauseButtonEntry>();

        public ThreatProtectionPauseButtonEntry[] PauseElementList
        {
            get => _pauseElementList;
            private set
            {
                // Arrays use reference equality, so each newly generated array raises a change
                // notification, even when its entries match the previous ones.
                if (Equals(_pauseElementList, value)) return;
                _pauseElementList = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Stays null until activation finds an entry whose duration matches the stored preference.
        /// It also stays null when no entry matches.
        /// </summary>
        private ThreatProtectionPauseButtonEntry? _preferredPauseButtonOption = null;
        public ThreatProtectionPauseButtonEntry? PreferredPauseButtonOption
        {
            get => _preferredPauseButtonOption;
            set
            {
                if (Equals(_preferredPauseButtonOption, value)) return;
                _preferredPauseButtonOption = value;
                NotifyOfPropertyChange();
            }
        }

        public IAsyncRelayCommand LearnMoreCommand { get; }
        public IAsyncRelayCommand TurnOnCommand { get; }
        public IAsyncRelayCommand ResumeCommand { get; }
        public IAsyncRelayCommand ToggleAdBlockerCommand { get; }
        public IAsyncRelayCommand ToggleTrackerBlockerCommand { get; }
        public IAsyncRelayCommand ToggleUrlCleanerCommand { get; }

        public int BlockedAdCount
        {
            get => _blockedAdCount;
            set
            {
                if (_blockedAdCount == value) return;
                _blockedAdCount = value;
                NotifyOfPropertyChange();
            }
        }

        public int BlockedTrackerCount
        {
            get => _blockedTrackerCount;
            set
            {
                if (_blockedTrackerCount == value) return;
                _blockedTrackerCount = value;
                NotifyOfPropertyChange();
            }
        }

        public int AllowedAdCount
        {
            get => _allowedAdCount;
            set
            {
                if (_allowedAdCount == value) return;
                _allowedAdCount = value;
                NotifyOfPropertyChange();
            }
        }

        public int AllowedTrackerCount
        {
            get => _allowedTrackerCount;
            set
            {
                if (_allowedTrackerCount == value) return;
                _allowedTrackerCount = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// The commands wrap the private handlers through the factory, and each handler receives
        /// the command's CancellationToken. TurnOff and Pause are not commands; only OnItemClicked
        /// reaches them.
        /// </summary>
        public AdAndTrackerBlockerViewModel(
            IThreatProtectionStateMachine stateMachine,
            ICommandFactory commandFactory,
            IAppSettings appSettings,
            ILogger<AdAndTrackerBlockerViewModel> logger,
            IThreatProtectionPauseHelper threatProtectionPauseHelper,
            INavigationService navigationService,
            IThreatProtectionAnalytics analytics,
            IBrowser browser,
            IOptionsMonitor<RemoteConfig> remoteConfig)
        {
            StateMachine = stateMachine;
            _appSettings = appSettings;
            _logger = logger;
            _threatProtectionPauseHelper = threatProtectionPauseHelper;
            TurnOnCommand = commandFactory.Create("TurnOn", TurnOn);
            ResumeCommand = commandFactory.Create("Resume", Resume);
            ToggleAdBlockerCommand = commandFactory.Create(nameof(ToggleAdBlockerCommand), ToggleAdBlocker);
            ToggleTrackerBlockerCommand = commandFactory.Create(nameof(ToggleTrackerBlockerCommand), ToggleTrackerBlocker);
            ToggleUrlCleanerCommand = commandFactory.Create(nameof(ToggleUrlCleanerCommand), ToggleUrlCleaner);
            LearnMoreCommand = commandFactory.Create(nameof(LearnMoreCommand), OpenLearnMorePageInBrowser);
            _navigationService = navigationService;
            _analytics = analytics;
            _browser = browser;
            _remoteConfig = remoteConfig;
        }

        public void NavigateToAdBlocker()
        {
            _navigationService.NavigateToAdBlocker();
        }

        public void NavigateToTrackerBlocker()
        {
            _navigationService.NavigateToTrackerBlocker();
        }

        /// <summary>
        /// Items that are not pause entries are ignored. The preference is saved before the state
        /// change is awaited, so it is kept even if that change throws. A duration of 0 turns the
        /// feature off; any other value pauses for that many minutes, for example an entry of 30
        /// pauses for 30 minutes.
        /// </summary>
        public async Task OnItemClicked(ItemClickedRoutedEventArgs args)
        {
            if (args.Item is not ThreatProtectionPauseButtonEntry item) return;
            PreferredPauseButtonOption = item;
            SaveLastKnownPauseDuration(item);

            if (item.Duration == 0)
            {
                await TurnOff();
            }
            else
            {
                await Pause(item.Duration);
            }
        }

        /// <summary>
        /// The values are assigned directly, not added. A message repeating the same numbers raises
        /// no notifications. All the work is synchronous, so a completed task is returned.
        /// </summary>
        public Task Handle(ThreatProtectionStatistics notification, CancellationToken cancellationToken)
        {
            BlockedAdCount = notification.WebProtectionStatistics.AdsCount;
            BlockedTrackerCount = notification.WebProtectionStatistics.TrackersCount;
            AllowedAdCount = notification.WebProtectionStatistics.AdsUnblockedCount;
            AllowedTrackerCount = notification.WebProtectionStatistics.TrackersUnblockedCount;
            return Task.CompletedTask;
        }

        public void SendScreenShownAnalytics()
        {
            _analytics.TabOrScreenShowed("v3", "ad_and_tracker_blocker_index", null);
        }

        /// <summary>
        /// The options are refreshed before the base activation runs. Each activation rebuilds the
        /// list and reapplies the stored preference, which may have changed while the screen was
        /// away.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            RefreshPauseOptions();

            await base.OnActivateAsync(cancellationToken);
        }

        private async Task OpenLearnMorePageInBrowser(CancellationToken ct)
        {
            // The URL is read from CurrentValue on every click, so a changed remote configuration
            // takes effect without rebuilding this view model.
            var url = _remoteConfig.CurrentValue.ThreatProtectionAdsAndTrackerBlockerLearnMoreUrl.GetCurrent();

            _analytics.HyperlinkClicked("ad_and_tracker_blocker_index_v3", "learn_more");

            await _browser.Open(url);
        }

        /// <summary>
        /// The order is required. UpdateDefaultPauseValue searches PauseElementList, so the list
        /// must be filled first, or the match would run against the old array.
        /// </summary>
        private void RefreshPauseOptions()
        {
            FillPauseEntries();
            UpdateDefaultPauseValue();
        }

        private async Task TurnOn(CancellationToken token)
        {
            _logger.LogDebug("Turning on TP from Ad and tracker blocker tab...");
            _analytics.ButtonClicked("ad_and_tracker_blocker_index_v3", "turn_on", null);
            
            // Each call builds a new action object rather than reusing one.
            await ExecuteStateMachineAction(new AdAndTrackerBlockerAction(), ExecuteAction.Start);
        }

        private async Task Resume(CancellationToken token)
        {
            _analytics.ButtonClicked("ad_and_tracker_blocker_index_v3", "resume", null);
            _logger.LogDebug("Resuming TP paused features from Ad and tracker blocker tab...");
            await ExecuteStateMachineAction(new AdAndTrackerBlockerAction(), ExecuteAction.Resume);
        }

        private async Task TurnOff()
        {
            _analytics.ButtonClicked("ad_and_tracker_blocker_index_v3", "turn_off", null);
            _logger.LogDebug("Turning off Ad and tracker blocker from tab...");
            await ExecuteStateMachineAction(new AdAndTrackerBlockerAction(), ExecuteAction.Stop);
        }

        /// <summary>
        /// Minutes become a TimeSpan for the state machine, and the analytics label uses the raw
        /// number. For example, 60 becomes a one-hour duration and the label "60mins".
        /// </summary>
        private async Task Pause(int minutes)
        {
            var duration = TimeSpan.FromMinutes(minutes);
            _logger.LogDebug("Pause TP from ad and tracker blocker tab, duration: {duration}", duration);
            _analytics.ButtonClicked("ad_and_tracker_blocker_index_v3", "snooze", $"{minutes}mins");
            // Only the pause path sets Duration on the action object. The start, resume and stop
            // paths leave it at its default.
            await ExecuteStateMachineAction(new AdAndTrackerBlockerAction()
            {
                Duration = duration
            }, ExecuteAction.Pause);
        }

        /// <summary>
        /// The resolver picks the action from the ad blocker's current state in the state machine.
        /// The same action drives both the analytics event and the state change.
        /// </summary>
        private async Task ToggleAdBlocker(CancellationToken token)
        {
            var action = FeatureToggleActionResolver.Resolve(StateMachine.AdBlockerState);
            SendFeatureToggleAnalytics(action, "ad_blocker");
            await ExecuteStateMachineAction(new AdBlockerAction(), action);
        }

        /// <summary>
        /// Same flow as ToggleAdBlocker, using the tracker blocker's state and action type.
        /// </summary>
        private async Task ToggleTrackerBlocker(CancellationToken token)
        {
            var action = FeatureToggleActionResolver.Resolve(StateMachine.TrackerBlockerState);
            SendFeatureToggleAnalytics(action, "tracker_blocker");
            await ExecuteStateMachineAction(new TrackerBlockerAction(), action);
        }

        /// <summary>
        /// Same flow as ToggleAdBlocker, using the URL cleaner's state and action type.
        /// </summary>
        private async Task ToggleUrlCleaner(CancellationToken token)
        {
            var action = FeatureToggleActionResolver.Resolve(StateMachine.UrlCleanerState);
            SendFeatureToggleAnalytics(action, "url_cleaner");
            await ExecuteStateMachineAction(new UrlCleanerAction(), action);
        }

        private void FillPauseEntries()
        {
            PauseElementList = _threatProtectionPauseHelper.GeneratePauseOptions();
        }

        /// <summary>
        /// FirstOrDefault gives null when no entry has the stored duration. When several entries
        /// share that duration, the first is chosen.
        /// </summary>
        private void UpdateDefaultPauseValue()
        {
            var preferredPauseDuration = GetPreferredPausedDuration();
            PreferredPauseButtonOption = PauseElementList
                .FirstOrDefault(x => x.Duration == preferredPauseDuration);
        }

        /// <summary>
        /// Reads the settings on each call rather than caching them, so the value reflects the
        /// latest save.
        /// </summary>
        private int GetPreferredPausedDuration()
        {
            return _appSettings.Get<ThreatProtectionSettings>().AdAndTrackerBlockerPreferredPauseButtonOption;
        }

        private void SaveLastKnownPauseDuration(ThreatProtectionPauseButtonEntry item)
        {
            // Only the duration is stored, not the entry itself. On the next activation the entry
            // is found again by comparing durations, so an entry removed from the generated
            // options can no longer be preselected.
            _appSettings.Save<ThreatProtectionSettings>(s => s.AdAndTrackerBlockerPreferredPauseButtonOption = item.Duration);
        }

        /// <summary>
        /// Every change from this screen is reported with the UserEvent trigger. Whether user
        /// settings may be saved depends only on the kind of action.
        /// </summary>
        private Task ExecuteStateMachineAction(IThreatProtectionStateMachineAction actionObject, ExecuteAction action)
        {
            return StateMachine.ExecuteStateChange(
                actionObject,
                action,
                CanSaveUserSettings(action),
                ThreatProtectionFeatureTrigger.UserEvent);
        }

        /// <summary>
        /// Only start and stop allow saving user settings. Pause, resume and any other action pass
        /// false.
        /// </summary>
        private static bool CanSaveUserSettings(ExecuteAction action)
        {
            return action switch 
            {
                ExecuteAction.Start => true,
                ExecuteAction.Stop => true,
                _ => false
            };
        }

        /// <summary>
        /// Actions other than start and stop send no switch event, so a toggle that resolves to,
        /// say, resume goes unrecorded here.
        /// </summary>
        private void SendFeatureToggleAnalytics(ExecuteAction action, string item)
        {
            switch (action)
            {
                case ExecuteAction.Start:
                    _analytics.SwitchClicked("ad_and_tracker_blocker_index_v3", item, "turn_on");
                    break;
                case ExecuteAction.Stop:
                    _analytics.SwitchClicked("ad_and_tracker_blocker_index_v3", item, "turn_off");
                    break;
            }
        }
    }
}
