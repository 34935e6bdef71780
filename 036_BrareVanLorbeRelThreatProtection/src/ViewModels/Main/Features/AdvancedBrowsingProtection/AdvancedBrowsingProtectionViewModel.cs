/*
 * A screen view model that shows and controls the advanced browsing protection feature and its
 * sub-features. On activation it builds the pause menu, picks the stored preferred pause entry,
 * reads which optional feature cards are enabled in the feature config, and rounds the bottom
 * corners of the last visible card. Each user action first sends an analytics event and then goes
 * through ExecuteStateMachineAction to the shared state machine, which is also exposed for
 * binding. Statistics events arrive through Handle and are copied into four counters that raise
 * property change notifications.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.Products.Contracts.Services;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages.Statistics;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdvancedBrowsingProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.LorbeRel.ThreatProtection.UI.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Cards;
using BrareVan.UI.Commands;


namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Features.AdvancedBrowsingProtection;

/// <summary>
/// Exposes the state machine, the commands, the pause menu, the statistics counters and card layout
/// values for the bound view, and receives ThreatProtectionStatistics events as an event handler.
/// </summary>
public class AdvancedBrowsingProtectionViewModel :
    Caliburn.Micro.Screen,
    ISendAnalytics,
    IEventHandler<ThreatProtectionStatistics>
{
    private readonly INavigationService _navigationService;
    private readonly IAppSettings _appSettings;
    private readonly ILogger<AdvancedBrowsingProtectionViewModel> _logger;
    private readonly IBrowser _browser;
    private readonly IOptionsMonitor<RemoteConfig> _remoteConfig;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _threatProtectionFeatureConfig;
    private readonly IThreatProtectionPauseHelper _threatProtectionPauseHelper;
    private readonly IThreatProtectionAnalytics _analytics;

    /// <summary>
    /// Starts as an empty array so bindings and the preferred-entry lookup have a list to work with
    /// before the first activation fills it.
    /// </summary>
    private ThreatProtectionPauseButtonEntry[] _pauseElementList = [];
    public ThreatProtectionPauseButtonEntry[] PauseElementList
    {
        get => _pauseElementList;
        private set
        {
            // For arrays Equals compares references, so assigning a different array instance
            // raises a change notification even when its entries match the current ones.
            if (Equals(_pauseElementList, value))
            {
                return;
            }

            _pauseElementList = value;
            NotifyOfPropertyChange(nameof(PauseElementList));
        }
    }

    /// <summary>
    /// Holds the pause entry shown as the preferred choice; it is set from stored settings on
    /// activation and again when the user picks an entry.
    /// </summary>
    private ThreatProtectionPauseButtonEntry _preferredPauseButtonOption;
    public ThreatProtectionPauseButtonEntry PreferredPauseButtonOption
    {
        get => _preferredPauseButtonOption;
        set
        {
            if (Equals(_preferredPauseButtonOption, value))
            {
                return;
            }

            _preferredPauseButtonOption = value;
            NotifyOfPropertyChange(nameof(PreferredPauseButtonOption));
        }
    }

    public IThreatProtectionStateMachine StateMachine { get; }
    public IAsyncRelayCommand LearnMoreCommand { get; }
    public IAsyncRelayCommand TurnOnCommand { get; }
    public IAsyncRelayCommand ResumeCommand { get; }

    public AdvancedBrowsingProtectionViewModel(
        IThreatProtectionStateMachine stateMachine,
        INavigationService navigationService,
        ICommandFactory commandFactory,
        IAppSettings appSettings,
        ILogger<AdvancedBrowsingProtectionViewModel> logger,
        IThreatProtectionPauseHelper threatProtectionPauseHelper,
        IWebProtectionService webProtectionService,
        IThreatProtectionAnalytics analytics,
        IBrowser browser,
        IOptionsMonitor<RemoteConfig> remoteConfig,
        IOptionsMonitor<ThreatProtectionFeatureConfig> threatProtectionFeatureConfig)
    {
        StateMachine = stateMachine;
        _navigationService = navigationService;
        _appSettings = appSettings;
        _logger = logger;
        _browser = browser;
        _remoteConfig = remoteConfig;
        _threatProtectionFeatureConfig = threatProtectionFeatureConfig;
        _threatProtectionPauseHelper = threatProtectionPauseHelper;
        _analytics = analytics;

        // Each command is built by the command factory from a name and a private handler that
        // takes a cancellation token; the view binds to these properties.
        TurnOnCommand =
            commandFactory.Create(nameof(TurnOn), TurnOn);
        ResumeCommand =
            commandFactory.Create(nameof(Resume), Resume);
        ToggleMaliciousWebsiteBlockerCommand =
            commandFactory.Create(nameof(ToggleMaliciousWebsiteBlockerCommand), ToggleMaliciousWebsiteBlocker);
        ToggleScamAndFraudAlertCommand =
            commandFactory.Create(nameof(ToggleScamAndFraudAlertCommand), ToggleScamAndFraudAlert);
        ToggleSearchResultSafetyIndicatorCommand =
            commandFactory.Create(nameof(ToggleSearchResultSafetyIndicatorCommand),  ToggleSearchResultSafetyIndicator);
        ToggleCryptoWalletAddressCheckerCommand =
            commandFactory.Create(nameof(ToggleCryptoWalletAddressCheckerCommand), CryptoWalletAddressChecker);
        ToggleHijackedSessionAlertCommand =
            commandFactory.Create(nameof(ToggleHijackedSessionAlertCommand),  SessionHijackAlert);
        ToggleEmailProtectionCommand =
            commandFactory.Create(nameof(ToggleEmailProtectionCommand), EmailProtection);
        LearnMoreCommand =
            commandFactory.Create(nameof(LearnMoreCommand), OpenLearnMorePageInBrowser);
    }

    public async Task OnItemClicked(
        RalsaFen.Controls.Controls.Buttons.ItemClickedRoutedEventArgs args)
    {
        // Clicks on items that are not pause entries are ignored, with no state, settings or
        // analytics change.
        if (args.Item is not ThreatProtectionPauseButtonEntry selectedItem)
        {
            return;
        }

        // The choice is shown and persisted before the state change runs, so it stays as the
        // default for the next activation even if the state change fails.
        PreferredPauseButtonOption = selectedItem;
        SaveLastKnownPauseDuration(selectedItem);

        // A zero duration is the entry for turning the feature off rather than pausing it; for
        // example a duration of 0 calls TurnOff with Stop, while 30 calls Pause(30).
        if (selectedItem.Duration == 0)
        {
            await TurnOff();
            return;
        }

        await Pause(selectedItem.Duration);
    }

    public void NavigateToMaliciousWebsiteBlocker()
    {
        _navigationService.NavigateToMaliciousWebsiteBlocker();
    }

    public void NavigateToScamAndFraudAlert()
    {
        _navigationService.NavigateToScamAndFraudAlert();
    }

    private int _allowedScamAndFraudAttempts;
    public int AllowedScamAndFraudAttempts
    {
        get => _allowedScamAndFraudAttempts;
        set
        {
            if (_allowedScamAndFraudAttempts == value)
            {
                return;
            }

            _allowedScamAndFraudAttempts = value;
            NotifyOfPropertyChange(nameof(AllowedScamAndFraudAttempts));
        }
    }

    private int _allowedMaliciousWebsites;
    public int AllowedMaliciousWebsites
    {
        get => _allowedMaliciousWebsites;
        set
        {
            if (_allowedMaliciousWebsites == value)
            {
                return;
            }

            _allowedMaliciousWebsites = value;
            NotifyOfPropertyChange(nameof(AllowedMaliciousWebsites));
        }
    }

    private int _blockedScamAndFraudAttempts;
    public int BlockedScamAndFraudAttempts
    {
        get => _blockedScamAndFraudAttempts;
        set
        {
            if (_blockedScamAndFraudAttempts == value)
            {
                return;
            }

            _blockedScamAndFraudAttempts = value;
            NotifyOfPropertyChange(nameof(BlockedScamAndFraudAttempts));
        }
    }

    private int _blockedMaliciousWebsites;
    public int BlockedMaliciousWebsites
    {
        get => _blockedMaliciousWebsites;
        set
        {
            if (_blockedMaliciousWebsites == value)
            {
                return;
            }

            _blockedMaliciousWebsites = value;
            NotifyOfPropertyChange(nameof(BlockedMaliciousWebsites));
        }
    }

    /// <summary>
    /// Copies the four web protection counts from the statistics event; each setter raises a
    /// notification only when its value changes, and nothing asynchronous is done, so a completed
    /// task is returned.
    /// </summary>
    public Task Handle(
        ThreatProtectionStatistics notification,
        CancellationToken cancellationToken)
    {
        BlockedMaliciousWebsites = notification.WebProtectionStatistics.MaliciousWebsitesCount;
        BlockedScamAndFraudAttempts = notification.WebProtectionStatistics.ScamAndFraudAlertCount;
        AllowedMaliciousWebsites = notification.WebProtectionStatistics.MaliciousWebsitesUnblockedCount;
        AllowedScamAndFraudAttempts = notification.WebProtectionStatistics.ScamAndFraudAlertUnblockedCount;
        return Task.CompletedTask;
    }

    #region ISendAnalytics

    /// <summary>
    /// Reports this screen as shown, using a fixed version and screen identifier with no extra
    /// data.
    /// </summary>
    public void SendScreenShownAnalytics()
    {
        _analytics.TabOrScreenShowed("v3", "advanced_browsing_protection_index", null);
    }

    #endregion

    /// <summary>
    /// Order matters here: the pause list must be filled before the preferred entry is looked up in
    /// it, and the three visibility flags must be set before FillCornerRadius reads them. Reading
    /// CurrentValue on each activation picks up feature config changes made since the last one.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        RefreshPauseOptions();
        IsCryptoWalletAddressCheckerVisible = _threatProtectionFeatureConfig.CurrentValue.IsCryptoWalletAddressCheckerEnabled;
        IsHijackedSessionAlertVisible = _threatProtectionFeatureConfig.CurrentValue.IsHijackedSessionAlertEnabled;
        IsEmailProtectionVisible = _threatProtectionFeatureConfig.CurrentValue.IsEmailProtectionEnabled;
        FillCornerRadius();
        await base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// Gives LastCornerRadius to whichever card is last among those shown, in the order search
    /// safety, crypto wallet, hijacked session, email, and a zero radius to the others. For
    /// example, with only the crypto wallet card visible, the search and later cards get zero and
    /// the crypto card gets LastCornerRadius; with no optional card visible, the search safety card
    /// is last and gets it.
    /// </summary>
    private void FillCornerRadius()
    {
        SearchSafetyCornerRadius = IsCryptoWalletAddressCheckerVisible ||
                                    IsHijackedSessionAlertVisible ||
                                    IsEmailProtectionVisible
            ? new CornerRadius()
            : LastCornerRadius;
        CryptoAddressCornerRadius = IsCryptoWalletAddressCheckerVisible &&
                                    !IsHijackedSessionAlertVisible &&
                                    !IsEmailProtectionVisible
            ? LastCornerRadius
            : new CornerRadius();
        HijackedSessionAlertCornerRadius = IsHijackedSessionAlertVisible && !IsEmailProtectionVisible
            ? LastCornerRadius
            : new CornerRadius();
        EmailProtectionCornerRadius = IsEmailProtectionVisible
            ? LastCornerRadius
            : new CornerRadius();
    }

    private async Task OpenLearnMorePageInBrowser(
        CancellationToken ct)
    {
        // The URL is read from the current remote config at click time, so config updates apply
        // without reactivating the screen.
        var url = _remoteConfig.CurrentValue.ThreatProtectionAdvancedBrowsingProtectionLearnMoreUrl.GetCurrent();
        // The click is recorded before the browser is opened, so it is logged even if opening the
        // page fails.
        _analytics.HyperlinkClicked("advanced_browsing_protection_index_v3", "learn_more");
        await _browser.Open(url);
    }

#region pause

    /// <summary>
    /// Rebuilds the pause menu and then reselects the stored preferred entry from the new list.
    /// </summary>
    private void RefreshPauseOptions()
    {
        FillPauseEntries();
        UpdateDefaultPauseValue();
    }

#region feature management

    /// <summary>
    /// Starts the whole feature with the tab trigger; being a Start action, the state machine is
    /// told it may save user settings.
    /// </summary>
    private async Task TurnOn(
        CancellationToken token)
    {
        _analytics.ButtonClicked("advanced_browsing_protection_index_v3", "turn_on");
        _logger.LogDebug("Turning on TP from Advanced browsing protection tab...");
        await ExecuteStateMachineAction(
            new AdvancedBrowsingProtectionAction(),
            ExecuteAction.Start,
            ThreatProtectionFeatureTrigger.AdvancedBrowsingProtectionTab);
    }

    /// <summary>
    /// Resume restores paused features and, unlike Start and Stop, is passed with saving user
    /// settings disabled.
    /// </summary>
    private async Task Resume(
        CancellationToken token)
    {
        _analytics.ButtonClicked("advanced_browsing_protection_index_v3", "resume");
        _logger.LogDebug("Resuming TP paused features from Advanced browsing protection tab...");
        await ExecuteStateMachineAction(
            new AdvancedBrowsingProtectionAction(),
            ExecuteAction.Resume,
            ThreatProtectionFeatureTrigger.AdvancedBrowsingProtectionTab);
    }

    /// <summary>
    /// Reached only from OnItemClicked when the chosen pause entry has a zero duration; Stop allows
    /// the state machine to save user settings.
    /// </summary>
    private async Task TurnOff()
    {
        _analytics.ButtonClicked("advanced_browsing_protection_index_v3", "turn_off");
        _logger.LogDebug("Turning off Advance browsing protection from tab...");
        await ExecuteStateMachineAction(
            new AdvancedBrowsingProtectionAction(),
            ExecuteAction.Stop,
            ThreatProtectionFeatureTrigger.AdvancedBrowsingProtectionTab);
    }

    public IAsyncRelayCommand ToggleMaliciousWebsiteBlockerCommand { get; }

    /// <summary>
    /// Each toggle handler follows the same pattern: derive the action from the feature's current
    /// state, record a switch event, then run the matching sub-feature action with the
    /// AdvancedBrowsingProtection trigger, unlike the tab-level actions which use
    /// AdvancedBrowsingProtectionTab.
    /// </summary>
    private async Task ToggleMaliciousWebsiteBlocker(
        CancellationToken token)
    {
        // The action depends on the state at click time, so the same command switches the feature
        // on or off depending on what the state machine reports.
        var action = FeatureToggleActionResolver.Resolve(StateMachine.MaliciousWebsiteBlockerState);

        SendFeatureToggleAnalytics(action, "malicious_website_blocker");

        await ExecuteStateMachineAction(
            new MaliciousWebsiteBlockerAction(),
            action,
            ThreatProtectionFeatureTrigger.AdvancedBrowsingProtection);
    }

    public IAsyncRelayCommand ToggleScamAndFraudAlertCommand { get; }

    private async Task ToggleScamAndFraudAlert(
        CancellationToken token)
    {
        var action = FeatureToggleActionResolver.Resolve(StateMachine.ScamAndFraudAlertState);

        SendFeatureToggleAnalytics(action, "scam_and_fraud_alert");

        await ExecuteStateMachineAction(
            new ScamAndFraudAlertAction(),
            action,
            ThreatProtectionFeatureTrigger.AdvancedBrowsingProtection);
    }

    public IAsyncRelayCommand ToggleSearchResultSafetyIndicatorCommand { get; }

    private async Task ToggleSearchResultSafetyIndicator(
        CancellationToken token)
    {
        var action = FeatureToggleActionResolver.Resolve(StateMachine.SearchResultsSafetyIndicatorState);

        SendFeatureToggleAnalytics(action, "search_result_safety_indicator");

        await ExecuteStateMachineAction(
            new SearchResultsSafetyIndicatorAction(),
            action,
            ThreatProtectionFeatureTrigger.AdvancedBrowsingProtection);
    }

    public IAsyncRelayCommand ToggleCryptoWalletAddressCheckerCommand { get; }

    private async Task CryptoWalletAddressChecker(
        CancellationToken token)
    {
        var action = FeatureToggleActionResolver.Resolve(StateMachine.CryptoWalletAddressCheckerState);

        SendFeatureToggleAnalytics(action, "crypto_wallet_checker");

        await ExecuteStateMachineAction(
            new CryptoWalletAddressCheckerAction(),
            action,
            ThreatProtectionFeatureTrigger.AdvancedBrowsingProtection);
    }

    /// <summary>
    /// Set on activation from the feature config; FillCornerRadius reads it to decide which card is
    /// last.
    /// </summary>
    public bool IsCryptoWalletAddressCheckerVisible
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IsCryptoWalletAddressCheckerVisible));
        }
    }

    public IAsyncRelayCommand ToggleHijackedSessionAlertCommand { get; }

    private async Task SessionHijackAlert(
        CancellationToken token)
    {
        var action = FeatureToggleActionResolver.Resolve(StateMachine.SessionHijackState);

        SendFeatureToggleAnalytics(action, "session_hijack");

        await ExecuteStateMachineAction(
            new SessionHijackAction(),
            action,
            ThreatProtectionFeatureTrigger.AdvancedBrowsingProtection);
    }

    /// <summary>
    /// Set on activation from the feature config and used together with the other visibility flags
    /// to pick the card that gets rounded corners.
    /// </summary>
    public bool IsHijackedSessionAlertVisible
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IsHijackedSessionAlertVisible));
        }
    }

    public IAsyncRelayCommand ToggleEmailProtectionCommand { get; }

    private async Task EmailProtection(
        CancellationToken token)
    {
        var action = FeatureToggleActionResolver.Resolve(StateMachine.EmailProtectionState);

        SendFeatureToggleAnalytics(action, "mail_guardian");

        await ExecuteStateMachineAction(
            new EmailProtectionAction(),
            action,
            ThreatProtectionFeatureTrigger.AdvancedBrowsingProtection);
    }

    /// <summary>
    /// Set on activation from the feature config; when true the email card is always last and takes
    /// LastCornerRadius.
    /// </summary>
    public bool IsEmailProtectionVisible
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IsEmailProtectionVisible));
        }
    }

    /// <summary>
    /// Takes the pause length in minutes; for example 15 sends the analytics label "15mins" and
    /// pauses for a TimeSpan of 00:15:00. Pause is passed with saving user settings disabled.
    /// </summary>
    private async Task Pause(
        int minutes)
    {
        _analytics.ButtonClicked(
            "advanced_browsing_protection_index_v3",
            "snooze",
            $"{minutes}mins");

        var duration = TimeSpan.FromMinutes(minutes);
        _logger.LogDebug("Pause TP from Advanced browsing protection tab, duration: {duration}", duration);

        await ExecuteStateMachineAction(
            new AdvancedBrowsingProtectionAction { Duration = duration },
            ExecuteAction.Pause,
            ThreatProtectionFeatureTrigger.AdvancedBrowsingProtectionTab);
    }

#endregion

    #region Corner Radius

    /// <summary>
    /// Has no initializer, so it starts as the default CornerRadius until FillCornerRadius runs on
    /// activation.
    /// </summary>
    public CornerRadius SearchSafetyCornerRadius
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(SearchSafetyCornerRadius));
        }
    }

    public CornerRadius CryptoAddressCornerRadius
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(CryptoAddressCornerRadius));
        }
    } = new();

    public CornerRadius HijackedSessionAlertCornerRadius
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(HijackedSessionAlertCornerRadius));
        }
    } = new();

    public CornerRadius EmailProtectionCornerRadius
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(EmailProtectionCornerRadius));
        }
    } = new();

    /// <summary>
    /// WPF's CornerRadius constructor order is top-left, top-right, bottom-right, bottom-left, so
    /// this rounds only the two bottom corners by 4 to close off the last card in the list.
    /// </summary>
    public static readonly CornerRadius LastCornerRadius = new(0, 0, 4, 4);

    #endregion

    private void FillPauseEntries()
    {
        // Assigning the generated options through the property raises a change notification when
        // the array instance differs from the current one.
        PauseElementList = _threatProtectionPauseHelper.GeneratePauseOptions();
    }

    private void UpdateDefaultPauseValue()
    {
        // The stored value is a duration in minutes, saved by SaveLastKnownPauseDuration whenever
        // the user picks an entry.
        var preferredPauseDuration = GetPreferredPausedDuration();

        // When no entry has the stored duration, FirstOrDefault yields the default value, so no
        // entry is shown as preferred.
        PreferredPauseButtonOption = PauseElementList.
            FirstOrDefault(x => x.Duration == preferredPauseDuration);
    }

    private int GetPreferredPausedDuration()
    {
        var settings = _appSettings.Get<ThreatProtectionSettings>();
        return settings.AdvancedBrowsingProtectionPreferredPauseButtonOption;
    }

    private void SaveLastKnownPauseDuration(ThreatProtectionPauseButtonEntry item)
    {
        // Only the duration is persisted, not the entry itself; it is matched back to an entry by
        // duration in UpdateDefaultPauseValue.
        _appSettings.Save<ThreatProtectionSettings>(s =>
        {
            s.AdvancedBrowsingProtectionPreferredPauseButtonOption = item.Duration;
        });
    }

#endregion

    /// <summary>
    /// Single path to the state machine for every action on this screen; it derives the
    /// save-settings flag from the action so callers cannot pass a mismatched one. The trigger
    /// defaults to AdvancedBrowsingProtection when omitted.
    /// </summary>
    private Task ExecuteStateMachineAction(
        IThreatProtectionStateMachineAction actionObject,
        ExecuteAction action,
        ThreatProtectionFeatureTrigger trigger = ThreatProtectionFeatureTrigger.AdvancedBrowsingProtection)
    {
        return StateMachine.ExecuteStateChange(
            actionObject,
            action,
            CanSaveUserSettings(action),
            trigger);
    }

    private static bool CanSaveUserSettings(ExecuteAction action)
    {
        // Only explicit start and stop actions let the state machine save user settings; for
        // example Pause and Resume pass false.
        return action is ExecuteAction.Start or ExecuteAction.Stop;
    }

    /// <summary>
    /// Only Start and Stop map to switch events; any other resolved action sends no analytics,
    /// although the state change still runs.
    /// </summary>
    private void SendFeatureToggleAnalytics(ExecuteAction action, string item)
    {
        switch (action)
        {
            case ExecuteAction.Start:
                _analytics.SwitchClicked("advanced_browsing_protection_index_v3", item, "on");
                break;
            case ExecuteAction.Stop:
                _analytics.SwitchClicked("advanced_browsing_protection_index_v3", item, "off");
                break;
        }
    }
}
