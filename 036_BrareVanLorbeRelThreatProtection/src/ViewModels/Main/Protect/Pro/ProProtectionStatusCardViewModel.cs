/*
 * Drives the Pro protection status card. It turns protection on, resumes from a pause, and pauses
 * for a chosen number of minutes or turns protection off when zero is chosen. Each action records
 * an analytics click and a log line. Pausing first asks for confirmation to stop a running system
 * scan, then starts the pause timer and asks the state machine to stop features.
 * IsProtectionActive is re-raised when the anti-malware, browsing-protection or ad/tracker-blocker
 * states change, except while a pause is in progress.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using BrareVan.UI.Commands;
using ThreatProtection.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro;

public sealed class ProProtectionStatusCardViewModel : Screen
{
    private const string OverviewTpOffClickedEventName = "OverviewTpOffClicked";
    private const string TpPauseTrigger = "tp_pause";
    private const string TpTurnOffTrigger = "tp_turn_off";

    private readonly IThreatProtectionUserSettingsManager _threatProtectionUserSettingsManager;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly ISystemScanStopConfirmation _systemScanStopConfirmation;
    private readonly ILogger<ProProtectionStatusCardViewModel> _logger;
    /// <summary>
    /// True while a pause runs through the state machine; it mutes the feature-state handler until
    /// the pause finishes and syncs once.
    /// </summary>
    private bool _isExecutingAction;

    public bool IsDeprecated
    {
        get;
        set
        {
            if (field != value)
            {
                field = value;
                NotifyOfPropertyChange(nameof(IsDeprecated));
            }
        }
    }

    public IThreatProtectionStateMachine StateMachine { get; }

    public ThreatProtectionFeatureStates FeatureStates { get; }

    public IProPauseTimer PauseTimer { get; }

    public IAsyncRelayCommand TurnOnCommand { get; }

    public IAsyncRelayCommand ResumeCommand { get; }

    public IAsyncRelayCommand PauseCommand { get; }

    public ProProtectionStatusCardViewModel(
        IThreatProtectionStateMachine stateMachine,
        ThreatProtectionFeatureStates threatProtectionFeatureStates,
        IProPauseTimer pauseTimer,
        ICommandFactory commandFactory,
        IThreatProtectionUserSettingsManager threatProtectionUserSettingsManager,
        IThreatProtectionAnalytics analytics,
        ISystemScanStopConfirmation systemScanStopConfirmation,
        ILogger<ProProtectionStatusCardViewModel> logger)
    {
        StateMachine = stateMachine;
        FeatureStates = threatProtectionFeatureStates;
        PauseTimer = pauseTimer;
        _threatProtectionUserSettingsManager = threatProtectionUserSettingsManager;
        _analytics = analytics;
        _systemScanStopConfirmation = systemScanStopConfirmation;
        _logger = logger;

        TurnOnCommand = commandFactory.Create(nameof(TurnOnCommand), TurnOn);
        ResumeCommand = commandFactory.Create(nameof(ResumeCommand), Resume);
        // The parameter is a number of minutes, and 0 means turn off instead of pause.
        PauseCommand = commandFactory.Create<int>(nameof(PauseCommand), Pause);
    }

    /// <summary>
    /// True only for Running; any other TpFeatureRunState value reads as inactive.
    /// </summary>
    public bool IsProtectionActive => FeatureStates.ThreatProtectionState == TpFeatureRunState.Running;

    /// <summary>
    /// Caliburn runs OnInitializeAsync once per screen, so the handler is added once. It is removed
    /// only when the screen closes, so a plain deactivation leaves it attached.
    /// </summary>
    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        FeatureStates.PropertyChanged += HandlethreatProtectionFeatureStatesPropertyChanged;
        return base.OnInitializeAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        if (close)
        {
            FeatureStates.PropertyChanged -= HandlethreatProtectionFeatureStatesPropertyChanged;
        }

        return base.OnDeactivateAsync(close, cancellationToken);
    }

    /// <summary>
    /// Ignored during ExecutePauseAction, which syncs in its finally block. Otherwise, changes to
    /// the anti-malware, browsing-protection or ad/tracker-blocker states re-raise
    /// IsProtectionActive.
    /// </summary>
    private void HandlethreatProtectionFeatureStatesPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (_isExecutingAction)
        {
            return;
        }

        if (e.PropertyName is nameof(FeatureStates.AntiMalwareState)
                or nameof(FeatureStates.AdvancedBrowsingProtectionState)
                or nameof(FeatureStates.AdAndTrackerBlockerState))
        {
            SyncWiththreatProtectionFeatureStates();
        }
    }

    private void SyncWiththreatProtectionFeatureStates()
    {
        NotifyOfPropertyChange(nameof(IsProtectionActive));
    }

    /// <summary>
    /// Only records analytics and enables the feature in user settings; it does not touch the pause
    /// timer or the state machine.
    /// </summary>
    private async Task TurnOn(CancellationToken cancellationToken)
    {
        _logger.LogInformation("Turning on TP from Protect status card...");
        _analytics.ButtonClicked("protect_screen", "protect_turn_on");

        await _threatProtectionUserSettingsManager.SetThreatProtectionFeatureEnabled(true);
    }

    /// <summary>
    /// Resume only stops the pause timer and makes no state-machine change of its own.
    /// </summary>
    private Task Resume(CancellationToken cancellationToken)
    {
        _logger.LogInformation("Resuming TP paused features from Protect status card...");
        _analytics.ButtonClicked("protect_screen", "protect_resume", "user");

        PauseTimer.TimerStop();
        return Task.CompletedTask;
    }

    /// <summary>
    /// The click is logged before confirmation, so a declined pause is still recorded; if the
    /// system-scan stop confirmation returns false, nothing else happens.
    /// </summary>
    private async Task Pause(int minutes, CancellationToken cancellationToken)
    {
        _analytics.ButtonClicked("protect_pause_menu", "protect_pause", FormatPauseDuration(minutes));

        if (!await _systemScanStopConfirmation.Confirm(SystemScanStopTrigger.RealTimeProtection))
        {
            return;
        }

        // Zero minutes turns the feature off through user settings, skips the pause timer and
        // state machine, and logs two user-journey events.
        if (minutes == 0)
        {
            _logger.LogInformation("Turning off TP from Protect status card...");

            await _threatProtectionUserSettingsManager.SetThreatProtectionFeatureEnabled(false);

            _logger.LogUserJourneyEvent(OverviewTpOffClickedEventName);
            _logger.LogUserJourneyEvent(TpTurnOffTrigger);

            return;
        }

        var duration = TimeSpan.FromMinutes(minutes);

        _logger.LogInformation("Pausing TP from Protect status card, duration: {duration}", duration);
        await ExecutePauseAction(duration);

        _logger.LogUserJourneyEvent(TpPauseTrigger);
    }

    /// <summary>
    /// Starts the timer before asking the state machine to stop features with PauseRequested. The
    /// flag mutes feature-state events in the meantime, and the finally block clears it and raises
    /// IsProtectionActive once, even if the state change throws. The default duration is a zero
    /// TimeSpan.
    /// </summary>
    private async Task ExecutePauseAction(TimeSpan duration = default)
    {
        _isExecutingAction = true;
        PauseTimer.TimerStart(duration);
        try
        {
            await StateMachine.ExecuteStateChange(
                new ThreatProtectionFeatureAction(),
                ExecuteAction.Stop,
                BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.ThreatProtectionFeatureTrigger.PauseRequested);
        }
        finally
        {
            _isExecutingAction = false;
            SyncWiththreatProtectionFeatureStates();
        }
    }

    /// <summary>
    /// Builds the analytics duration label: 0 gives "turn_off", 15 gives "15_minutes", 60 gives
    /// "1_hour" and 120 gives "2_hours". Hours use integer division, so 90 gives "1_hours".
    /// </summary>
    private static string FormatPauseDuration(int minutes)
    {
        return minutes switch
        {
            0 => "turn_off",
            < 60 => $"{minutes}_minutes",
            60 => "1_hour",
            _ => $"{minutes / 60}_hours"
        };
    }
}
