/*
 * Keeps the threat protection background service and its features in line with login state, user
 * settings and the pause timer. Synchronize first checks the service and revives or restarts it.
 * It syncs features only when that revive succeeds and no pause is active. SynchronizeFeatures and
 * the three change handlers go straight to the feature path. Both entry points share one
 * single-slot semaphore, so feature syncs never overlap: Synchronize skips when the semaphore is
 * busy, while SynchronizeFeatures waits for it. The feature path either stops every feature
 * through the state machine, or stops features whose manager is down, restarts features from user
 * settings and pushes web protection config.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdAndTrackerBlocker;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdvancedBrowsingProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AntiMalware;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using ThreatProtection.Contracts;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;
using BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.SystemProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal class ThreatProtectionStateSynchronizer : IThreatProtectionStateSynchronizer, IDisposable
{
    /// <summary>
    /// Time limit for one settings push to the service; the token cancels after 10 seconds.
    /// </summary>
    private static readonly TimeSpan _settingsSyncTimeout = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Used once for the stop and once again for the start in ReviveTpService, so a full restart
    /// can take up to 140 seconds.
    /// </summary>
    private static readonly TimeSpan _tpServiceStartStopTimeout = TimeSpan.FromSeconds(70);

    private readonly IThreatProtectionAvailabilityHelper _threatProtectionAvailabilityHelper;
    private readonly IThreatProtectionStateMachine _stateMachine;
    /// <summary>
    /// Shared record of each feature's run state; it decides which managers get probed and whether
    /// web config is pushed.
    /// </summary>
    private readonly ThreatProtectionFeatureStates _threatProtectionFeatureStates;
    private readonly IWebProtectionManager _webProtectionManager;
    private readonly IFileProtectionManager _fileProtectionManager;
    private readonly IVulnerabilityDetectionManager _vulnerabilityDetectionManager;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    private readonly ITpReadiness _tpReadiness;
    private readonly IProPauseTimer _proPauseTimer;
    private readonly IThreatProtectionDemandResolver _threatProtectionDemandResolver;
    private readonly IThreatProtectionUserSettingsManager _userSettingsManager;
    private readonly IThreatProtectionInitiator _threatProtectionInitiator;
    private readonly ILogger _log;
    /// <summary>
    /// Single-slot gate around all feature sync work, taken by both public entry points.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1, 1);

    public ThreatProtectionStateSynchronizer(
        IThreatProtectionAvailabilityHelper threatProtectionAvailabilityHelper,
        IThreatProtectionStateMachine stateMachine,
        ThreatProtectionFeatureStates threatProtectionFeatureStates,
        IWebProtectionManager webProtectionManager,
        IFileProtectionManager fileProtectionManager,
        IVulnerabilityDetectionManager vulnerabilityDetectionManager,
        IServiceHealthChecker serviceHealthChecker,
        ITpReadiness tpReadiness,
        IProPauseTimer proPauseTimer,
        IThreatProtectionDemandResolver threatProtectionDemandResolver,
        IThreatProtectionUserSettingsManager userSettingsManager,
        IThreatProtectionInitiator threatProtectionInitiator,
        ILogger<ThreatProtectionStateSynchronizer> logger)
    {
        _threatProtectionAvailabilityHelper = threatProtectionAvailabilityHelper;
        _stateMachine = stateMachine;
        _threatProtectionFeatureStates = threatProtectionFeatureStates;
        _webProtectionManager = webProtectionManager;
        _fileProtectionManager = fileProtectionManager;
        _vulnerabilityDetectionManager = vulnerabilityDetectionManager;
        _serviceHealthChecker = serviceHealthChecker;
        _tpReadiness = tpReadiness;
        _proPauseTimer = proPauseTimer;
        _threatProtectionDemandResolver = threatProtectionDemandResolver;
        _userSettingsManager = userSettingsManager;
        _threatProtectionInitiator = threatProtectionInitiator;
        _log = logger;
        // PropertyChangedEventManager holds weak subscriptions, so the settings manager and timer
        // do not keep this object alive. Dispose removes each one with the same arguments. This
        // first subscription fires only for the master ThreatProtectionFeatureEnabled switch.
        PropertyChangedEventManager.AddHandler(
            userSettingsManager,
            OnThreatProtectionFeatureSettingChanged,
            nameof(IThreatProtectionUserSettingsManager.ThreatProtectionFeatureEnabled));
        // An empty property name subscribes to every property change, so this handler also sees
        // ThreatProtectionFeatureEnabled and must filter it out.
        PropertyChangedEventManager.AddHandler(userSettingsManager, OnFeatureSettingChanged, string.Empty);
        PropertyChangedEventManager.AddHandler(proPauseTimer, OnPauseTimerIsActiveChanged, nameof(IProPauseTimer.IsActive));
    }

    public async Task Synchronize(bool isLoggedIn, bool periodicCall)
    {
        // The zero timeout means that while another sync holds the gate, this call returns at once
        // instead of queueing behind it.
        if (!await _semaphore.WaitAsync(TimeSpan.Zero).ConfigureAwait(false))
        {
            return;
        }

        try
        {
            // SyncTpService returns true only after it has started the service, so a healthy
            // service returns false and no feature sync happens here. The pause check comes
            // second, so the service is still revived during a pause.
            if (await SyncTpService().ConfigureAwait(false) && !_proPauseTimer.IsActive)
            {
                await SyncFeatures(isLoggedIn, periodicCall).ConfigureAwait(false);
            }
        }
        finally
        {
            _semaphore.Release();
        }
    }

    /// <summary>
    /// Unlike Synchronize, this checks the pause before taking the gate and then waits for the
    /// gate. As a result, a settings change that arrives during a running sync is still applied
    /// afterwards.
    /// </summary>
    public async Task SynchronizeFeatures(bool isLoggedIn, bool periodicCall)
    {
        if (_proPauseTimer.IsActive)
        {
            return;
        }

        try
        {
            await _semaphore.WaitAsync().ConfigureAwait(false);
            await SyncFeatures(isLoggedIn, periodicCall).ConfigureAwait(false);
        }
        finally
        {
            _semaphore.Release();
        }
    }

    /// <summary>
    /// Event handlers cannot await, so the sync task runs without being awaited. isLoggedIn is
    /// passed as true, leaving SyncFeatures to decide on the switch alone.
    /// </summary>
    private void OnThreatProtectionFeatureSettingChanged(object? sender, PropertyChangedEventArgs e) =>
        SynchronizeFeatures(isLoggedIn: true, periodicCall: false).SafeIgnore(_log);

    /// <summary>
    /// Only the end of a pause triggers a resync; when a pause starts, SynchronizeFeatures would
    /// return at once anyway.
    /// </summary>
    private void OnPauseTimerIsActiveChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (_proPauseTimer.IsActive)
        {
            return;
        }

        SynchronizeFeatures(isLoggedIn: true, periodicCall: false).SafeIgnore(_log);
    }

    private void OnFeatureSettingChanged(object? sender, PropertyChangedEventArgs e)
    {
        // The master switch has its own handler, and skipping it here keeps one change from
        // running two syncs.
        if (e.PropertyName == nameof(IThreatProtectionUserSettingsManager.ThreatProtectionFeatureEnabled))
        {
            return;
        }

        // Other setting changes count only while protection is on. Turning protection off reaches
        // SyncFeatures through the master switch handler instead.
        if (_userSettingsManager.ThreatProtectionFeatureEnabled)
        {
            SynchronizeFeatures(isLoggedIn: true, periodicCall: false).SafeIgnore(_log);
        }
    }

    /// <summary>
    /// Returns true only when the service had to be started or restarted and that start succeeded.
    /// A running service at the expected version yields false.
    /// </summary>
    private async Task<bool> SyncTpService()
    {
        if (!_threatProtectionInitiator.IsThreatProtectionServiceRunning())
        {
            _log.LogInformation("TP service is not running, trying to revive service from sync");
            return await ReviveTpService(stopService: false).ConfigureAwait(false);
        }

        if (!await _threatProtectionInitiator.IsCorrectVersionRunning())
        {
            _log.LogInformation("TP service version mismatch, trying to restart service from sync");
            return await ReviveTpService(stopService: true).ConfigureAwait(false);
        }

        return false;
    }

    private async Task SyncFeatures(bool isLoggedIn, bool periodicCall)
    {
        try
        {
            // When the user is logged out or protection is switched off, every feature is stopped
            // through the umbrella action and the steps below are skipped.
            if (!isLoggedIn || !_userSettingsManager.ThreatProtectionFeatureEnabled)
            {
                await _stateMachine.ExecuteStateChange(
                    new ThreatProtectionFeatureAction(),
                    ExecuteAction.Stop,
                    ThreatProtectionFeatureTrigger.NotSpecified);
                return;
            }

            // While the main service waits for a restart, features are left exactly as they are.
            if (_serviceHealthChecker.LastServiceStatus == ServiceStatus.PendingRestart)
            {
                _log.LogInformation("LorbeRel service status is PendingRestart. TP health check skipped");
                return;
            }

            // While the user is going through the demands flow, features are left untouched until
            // that flow ends.
            if (_threatProtectionDemandResolver.UserIsInProcessAcceptingDemands)
            {
                return;
            }

            // Availability and settings each catch their own errors, so a failure in either still
            // lets CanStart decide on the features.
            await TryUpdateAvailability();

            await TrySyncTpSettings();

            if (await _threatProtectionAvailabilityHelper.CanStart(isLoggedIn, CancellationToken.None))
            {
                // Example: periodicCall true gives PeriodicSync, while false, which is used by
                // launch and by every change handler, gives LaunchSync.
                var trigger = periodicCall
                    ? ThreatProtectionFeatureTrigger.PeriodicSync
                    : ThreatProtectionFeatureTrigger.LaunchSync;

                await SyncTpStates(trigger);
            }
            else
            {
                // Protection is not allowed to run, so all features are stopped and no web config
                // is pushed.
                await _stateMachine.ExecuteStateChange(
                    new ThreatProtectionFeatureAction(),
                    ExecuteAction.Stop,
                    ThreatProtectionFeatureTrigger.NotSpecified);
                return;
            }

            // This runs after SyncTpStates, so it reads the run states as they stand after
            // stopping and restarting.
            await SyncWebProtection();
        }
        catch (Exception e)
        {
            // Errors from the state machine and from the web push end up here and are only logged,
            // so the caller's task completes normally.
            _log.LogErrorReport(e, "Error synchronizing Threat Protection features");
        }
    }

    private async Task TryUpdateAvailability()
    {
        try
        {
            await _threatProtectionAvailabilityHelper.UpdateAvailability();
        }
        catch (Exception e)
        {
            _log.LogErrorReport(e, "Error synchronizing Threat Protection availability");
        }
    }

    private async Task TrySyncTpSettings()
    {
        try
        {
            await SyncTpServiceSettings().ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _log.LogErrorReport(e, "Error synchronizing Threat Protection settings");
        }
    }

    /// <summary>
    /// Revives the TP service when it's dead or its version doesn't match.
    /// </summary>
    /// <param name="stopService">
    /// Whether the running service must first be stopped before it is started again.
    /// Done when TP service module version differ from the TP UI version.
    /// </param>
    private async Task<bool> ReviveTpService(bool stopService)
    {
        // Without the main service up, neither a stop nor a start is attempted, and the caller
        // skips feature sync.
        if (!_tpReadiness.IsReady(ReadinessPolicy.LorbeRelServiceUp))
        {
            _log.LogWarning("LorbeRel service is not ready, skipping ReviveTpService");
            return false;
        }

        if (stopService)
        {
            // The stop runs only on a version mismatch. Its outcome is not checked, and the start
            // below is tried either way.
            using var stopCts = new CancellationTokenSource(_tpServiceStartStopTimeout);
            await _threatProtectionInitiator.TryStop(stopCts.Token).ConfigureAwait(false);
        }

        // A fresh token is created, so a slow stop does not shorten the start's own 70 seconds.
        using var startCts = new CancellationTokenSource(_tpServiceStartStopTimeout);
        var started = await _threatProtectionInitiator.TryStart(startCts.Token).ConfigureAwait(false);
        if (!started)
        {
            _log.LogWarning("TP service revive failed, skipping feature sync until the next attempt");
        }
        return started;
    }

    private async Task SyncTpServiceSettings()
    {
        using var cts = new CancellationTokenSource(_settingsSyncTimeout);
        await _threatProtectionInitiator.TrySyncSettings(cts.Token).ConfigureAwait(false);
    }

    /// <summary>
    /// The three manager checks run concurrently and are all awaited before StartByUserSettings, so
    /// features found dead are marked stopped before the start step reads the states. If any check
    /// throws, WhenAll rethrows and the start step is skipped.
    /// </summary>
    private async Task SyncTpStates(ThreatProtectionFeatureTrigger calledOrigin)
    {
        var tasks = new List<Task>
        {
            UpdateFeatureStatesIfWebManagerIsDown(calledOrigin),
            UpdateFeatureStatesIfFileManagerIsDown(calledOrigin),
            UpdateFeatureStatesIfVulnerabilityManagerIsDown(calledOrigin)
        };

        await Task.WhenAll(tasks).ConfigureAwait(false);

        await SyncFromUserConfig(calledOrigin).ConfigureAwait(false);
    }

    private async Task SyncFromUserConfig(ThreatProtectionFeatureTrigger calledOrigin)
    {
        await _stateMachine.ExecuteStateChange(
            new ThreatProtectionFeatureAction(),
            ExecuteAction.StartByUserSettings,
            calledOrigin);
    }

    /// <summary>
    /// The web manager is queried only when one of the two web features is recorded as Running. If
    /// it reports not started, both web features are stopped. For example, with the ad blocker
    /// Running and IsStarted false, both the ad blocker and advanced browsing protection get Stop.
    /// </summary>
    private async Task UpdateFeatureStatesIfWebManagerIsDown(ThreatProtectionFeatureTrigger calledOrigin)
    {
        var shouldDisable = _threatProtectionFeatureStates.AdvancedBrowsingProtectionState == TpFeatureRunState.Running ||
                            _threatProtectionFeatureStates.AdAndTrackerBlockerState == TpFeatureRunState.Running;

        if (shouldDisable)
        {
            shouldDisable = !await _webProtectionManager.IsStarted().ConfigureAwait(false);
        }

        if (shouldDisable)
        {
            await _stateMachine.ExecuteStateChange(
                new AdvancedBrowsingProtectionAction(),
                ExecuteAction.Stop,
                calledOrigin);

            await _stateMachine.ExecuteStateChange(
                new AdAndTrackerBlockerAction(),
                ExecuteAction.Stop,
                calledOrigin);

            return;
        }
    }

    /// <summary>
    /// Same pattern as the web check: the file protection manager is asked only while the malware
    /// scanner is recorded as Running, and a false answer stops that scanner.
    /// </summary>
    private async Task UpdateFeatureStatesIfFileManagerIsDown(ThreatProtectionFeatureTrigger calledOrigin)
    {
        var shouldDisable = _threatProtectionFeatureStates.MalwareScannerState == TpFeatureRunState.Running;

        if (shouldDisable)
        {
            shouldDisable = !await _fileProtectionManager.IsStarted().ConfigureAwait(false);
        }

        if (shouldDisable)
        {
            await _stateMachine.ExecuteStateChange(
                new MalwareScannerAction(),
                ExecuteAction.Stop,
                calledOrigin);

            return;
        }
    }

    /// <summary>
    /// The vulnerability scanner gets the same check against the vulnerability detection manager.
    /// </summary>
    private async Task UpdateFeatureStatesIfVulnerabilityManagerIsDown(ThreatProtectionFeatureTrigger calledOrigin)
    {
        var shouldDisable = _threatProtectionFeatureStates.VulnerabilityScannerState == TpFeatureRunState.Running;

        if (shouldDisable)
        {
            shouldDisable = !await _vulnerabilityDetectionManager.IsStarted().ConfigureAwait(false);
        }

        if (shouldDisable)
        {
            await _stateMachine.ExecuteStateChange(
                new VulnerabilityScannerAction(),
                ExecuteAction.Stop,
                calledOrigin);

            return;
        }
    }

    private async Task SyncWebProtection()
    {
        // Config is pushed only when at least one of the two web features is Running; with both
        // stopped, this returns without calling the manager.
        if (_threatProtectionFeatureStates.AdvancedBrowsingProtectionState != TpFeatureRunState.Running &&
            _threatProtectionFeatureStates.AdAndTrackerBlockerState != TpFeatureRunState.Running)
        {
            return;
        }

        await _webProtectionManager.SetFeatureConfig();
    }

    /// <summary>
    /// Each removal must use the same source, handler and property name as its AddHandler call in
    /// the constructor to match that subscription.
    /// </summary>
    public void Dispose()
    {
        PropertyChangedEventManager.RemoveHandler(
            _userSettingsManager,
            OnThreatProtectionFeatureSettingChanged,
            nameof(IThreatProtectionUserSettingsManager.ThreatProtectionFeatureEnabled));
        PropertyChangedEventManager.RemoveHandler(_userSettingsManager, OnFeatureSettingChanged, string.Empty);
        PropertyChangedEventManager.RemoveHandler(_proPauseTimer, OnPauseTimerIsActiveChanged, nameof(IProPauseTimer.IsActive));
    }
}
