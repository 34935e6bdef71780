/*
 * Starts, stops and syncs a Windows service from the UI process. TryStart checks availability and
 * the service status, then asks the app-side service to start it, falling back to a direct pipe
 * client call. It then waits for the service's pipes and syncs settings, the diagnostics command
 * and the access token. TryStop stops the service directly first, then through the app-side
 * service, then through the pipe client. A single static semaphore makes TryStart, TryStop and
 * StopWithoutWaiting run one at a time. The contracts assembly version is sent with each start and
 * remembered in memory and in the settings store, and IsCorrectVersionRunning compares against it.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Attributes;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Common;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Token;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.UserData;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;

using global::ThreatProtection.Contracts;
using MonitorDiagnostics = global::ThreatProtection.Contracts.Ipc.Models.MonitorDiagnostics;
using static global::ThreatProtection.Contracts.SettingsCommands;
using ThreatProtectionSettings = BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings.ThreatProtectionSettings;
using PipeServerNames = BrareVan.LorbeRel.ThreatProtection.UI.Common.PipeServerNames;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal sealed class ThreatProtectionStateController : IThreatProtectionInitiator
{
    /// <summary>
    /// Upper bound on the wait for the app-side service pipe before a start is attempted; if that
    /// pipe is not up within 10 seconds, TryStart gives up and returns false.
    /// </summary>
    private static readonly TimeSpan _appServicePipesTimeToWait = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Static, so it is shared by every instance of the controller. With a count of 1, only one
    /// start or stop operation runs at a time process-wide.
    /// </summary>
    private static readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

    /// <summary>
    /// TryStop treats a null status from this service as the service not being found, and the start
    /// path treats null as not running.
    /// </summary>
    private static readonly ServiceName _serviceTp = new("dravirel-threatprotection-service");

    private readonly IThreatProtectionProxyClient _client;
    private readonly IWinServiceManagerClient _winServiceStop;
    private readonly ThreatProtectionFeatureStates _threatProtectionFeatureStates;
    private readonly IThreatProtectionTokenProvider _tpTokenProvider;
    private readonly IUserContextProvider _userContextProvider;
    private readonly IThreatProtectionAvailabilityCheck _availability;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IEventFacade _eventFacade;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _threatProtectionFeatureConfig;
    private readonly IThreatProtectionUserSettingsHelper _settingsHelper;
    private readonly IOptions<ThreatProtectionServiceOptions> _options;
    private readonly IOptionsMonitor<ThreatProtectionSettings> _tpSettings;
    private readonly ILogger<ThreatProtectionStateController> _logger;
    private readonly ICommandSource _commandSource;
    private readonly IQuery _query;
    private readonly IThreatProtectionUrlProvider _threatProtectionUrlProvider;
    private readonly ISettings _settings;
    private readonly IThreatProtectionSettingsStore _settingsStore;
    private readonly ITpSettingsStoreReadiness _storeReadiness;
    /// <summary>
    /// Volatile because the start and sync paths write it while IsCorrectVersionRunning may read it
    /// from another thread. An empty string means no version has been recorded in this process yet,
    /// so the persisted setting is used instead.
    /// </summary>
    private volatile string _runningServiceVersion;

    public ThreatProtectionStateController(
        IThreatProtectionProxyClient client,
        IWinServiceManagerClient winServiceStop,
        ThreatProtectionFeatureStates threatProtectionFeatureStates,
        IThreatProtectionAvailabilityCheck availability,
        IDeveloperAnalytics developerAnalytics,
        IEventFacade eventFacade,
        IOptionsMonitor<ThreatProtectionFeatureConfig> threatProtectionFeatureConfig,
        IThreatProtectionUserSettingsHelper settingsHelper,
        IThreatProtectionTokenProvider tpTokenProvider,
        IUserContextProvider userContextProvider,
        IOptions<ThreatProtectionServiceOptions> options,
        IOptionsMonitor<ThreatProtectionSettings> tpSettings,
        ILogger<ThreatProtectionStateController> logger,
        ICommandSource commandSource,
        IQuery query,
        ISettings settings,
        IThreatProtectionSettingsStore settingsStore,
        ITpSettingsStoreReadiness storeReadiness,
        IThreatProtectionUrlProvider threatProtectionUrlProvider)
    {
        _client = client;
        _winServiceStop = winServiceStop;
        _threatProtectionFeatureStates = threatProtectionFeatureStates;
        _tpTokenProvider = tpTokenProvider;
        _userContextProvider = userContextProvider;
        _availability = availability;
        _developerAnalytics = developerAnalytics;
        _eventFacade = eventFacade;
        _threatProtectionFeatureConfig = threatProtectionFeatureConfig;
        _settingsHelper = settingsHelper;
        _options = options;
        _tpSettings = tpSettings;
        _logger = logger;
        _commandSource = commandSource;
        _query = query;
        _threatProtectionUrlProvider = threatProtectionUrlProvider;

        // Settings written through this instance are scoped to the "threatProtectionSettingsDb"
        // store under the "Service" prefix; TrySyncSettings writes the monitoring endpoint here.
        _settings = settings.Create("threatProtectionSettingsDb", new SettingsPrefix("Service"));
        _settingsStore = settingsStore;
        _storeReadiness = storeReadiness;
        // Starting empty makes IsCorrectVersionRunning fall back to the persisted
        // LastRunThreatProtectionVersion until a start or sync records a version.
        _runningServiceVersion = string.Empty;
    }

    public bool IsThreatProtectionServiceRunning()
    {
        // A null status counts as not running, the same as any status other than Running.
        var statusOpt = _serviceTp.TryGetStatus();
        return statusOpt.HasValue && statusOpt.Value == ServiceControllerStatus.Running;
    }

    private static string GetContractsAssemblyVersion()
    {
        return System.Reflection.Assembly.GetExecutingAssembly().GetReferencedAssemblies()
            .FirstOrDefault(x => x.FullName.Contains("BrareVan.ThreatProtection.Contracts"))?.Version?.ToString()
            ?? string.Empty;
    }
    public Task<bool> IsCorrectVersionRunning()
    {
        var expected = GetContractsAssemblyVersion();
        // _runningServiceVersion is not persisted until threat protection is started using the
        // UI. If its not, it means the running service did not originate
        // from the UI and because there is no new version mismatch between the UI and UI service, we
        // assume correct version
        // If the version has been persisted, it means the UI had started the service before, so we
        // check it against the latest running version

        var runningVersion = _runningServiceVersion.Length > 0
            ? _runningServiceVersion
            : _tpSettings.CurrentValue.LastRunThreatProtectionVersion ?? string.Empty;

        // Both branches only log; the decision is made by the return expression below.
        if (string.IsNullOrEmpty(runningVersion))
        {
            _logger.LogInformation(
                "Threat protection running service version is not yet set, contracts version: {ContractsVersion}",
                expected);
        }
        else if (runningVersion != expected)
        {
            _logger.LogInformation(
                "Checking if Threat protection service running correct version, version mismatch detected, last running version was: {TPVersion}, contracts version: {ContractsVersion}",
                runningVersion,
                expected);
        }
        return Task.FromResult(string.IsNullOrWhiteSpace(runningVersion) || expected == runningVersion);
    }

    [SuppressMessage(
        "Major Code Smell",
        "S2139:Exceptions should be either logged or rethrown but not both",
        Justification = "caller handles possible exception")]
    public async Task<bool> TryStart(CancellationToken ct)
    {
        // Stays null until the status is first read, so failures before that point log no state.
        ServiceControllerStatus? state = null;
        // The finally block releases only when WaitAsync completed. If ct cancels the wait itself,
        // the semaphore was never taken and must not be released.
        var acquired = false;

        try
        {
            await _semaphore.WaitAsync(ct).ConfigureAwait(false);
            acquired = true;

            // Checked before touching the service, so a disabled or deprecated feature returns
            // false with the state still null in the log.
            if (await _availability.IsDisabledOrDeprecated(ct))
            {
                _logger.LogError("TP failed to Start. Disabled or Deprecated. Last known service state: '{TPServiceState}'", state);
                return false;
            }

            state = _serviceTp.TryGetStatus();

            // An already running service skips the start request and goes straight to the pipe
            // check and sync.
            if (state.HasValue && state.Value == ServiceControllerStatus.Running)
            {
                _logger.LogInformation("TP service already running, continue to syncing");
            }
            else
            {
                _logger.LogInformation("TP service is stopped - Starting Service");
                // The start request below goes through the app-side service, so without its pipe
                // there is no way to start the service here.
                if (!await PipeServerNames.LorbeRelServiceServer.IsAvailable(_appServicePipesTimeToWait).ConfigureAwait(false))
                {
                    _logger.LogWarning("Not able to start TP service, app service pipes not up in {PipesTimeToWait}", _appServicePipesTimeToWait);
                    return false;
                }

                string contractsVersion = GetContractsAssemblyVersion();
                try
                {
                    // The contracts version travels with the start request, and the returned
                    // ServiceState's Status becomes the new state. The query is bounded by the
                    // configured start timeout.
                    var startResult = await _query.Query<TpServiceStart, ServiceState>(
                        new TpServiceStart(contractsVersion),
                        new QueryOptions(_options.Value.TimeoutStart),
                        ct).ConfigureAwait(false);
                    state = startResult.Status;
                    if (state.HasValue && state.Value == ServiceControllerStatus.Running)
                    {
                        // Only this query path records the version right away. After the pipe
                        // fallback, the version is recorded later by TrySyncSettings from what the
                        // service reports.
                        PersistLastRunThreatProtectionVersion(contractsVersion);
                    }
                }
                catch (PipeException e)
                {
                    // Only PipeException triggers the fallback; any other exception reaches the
                    // general catch and TryStart returns false.
                    _logger.LogErrorReport(e, "Failed to start TP service using IQuery, falling back to pipe caller");
                    await _client.StartThreatProtectionService(ct, contractsVersion);
                    // Per the messages below, WaitFor yields null when TimeoutStart elapses
                    // without reaching Running.
                    state = await _serviceTp.WaitFor(ServiceControllerStatus.Running, _options.Value.TimeoutStart, ct);
                }

                // Whichever path was taken, the service must now report Running, otherwise the
                // start counts as failed.
                if (!state.HasValue || state.Value != ServiceControllerStatus.Running)
                {
                    var reason = $"Start Invoked, but the service still '{state}' (null indicates wait timeout) after {_options.Value.TimeoutStart}";
                    _logger.LogErrorReport(new UnableToStartThreatProtectionException($"{reason}."), reason, state, _options.Value.TimeoutStart);
                    return false;
                }
            }

            // Times only the pipe availability wait, for the log below.
            var watch = Stopwatch.StartNew();
            var isAvailable = await PipeServerNames.ThreatProtectionServiceServer.IsAvailable(_options.Value.TimeoutPipesUp).ConfigureAwait(false);
            watch.Stop();
            // Pipes that stay down are reported but do not fail the start; execution continues
            // into the sync and can still return true.
            if (!isAvailable)
            {
                _logger.LogErrorReport(
                    new UnableToStartThreatProtectionException("TP service up, but pipes are down or pipe check disabled."),
                    "TP service up, but pipes are down");
            }
            else
            {
                _logger.LogInformation("TP pipes up - took {TPPipesStartDuration}", watch.Elapsed);
            }

            // A failed sync is logged with a fresh status but still returns true, because the
            // service itself is running.
            if (!await TrySyncTp(ct))
            {
                state = _serviceTp.TryGetStatus();
                _logger.LogError("TP failed to TrySyncService after successful WarmUp. Last known service state: '{TPServiceState}'", state);
            }
            return true;
        }
        catch (OperationCanceledException ex)
        {
            // Cancellation from the semaphore wait, the availability check, the query or WaitFor
            // ends up here and returns false.
            _logger.LogErrorReport(
                new UnableToStartThreatProtectionException($"TryStart failed with {ex.GetType().Name}: {ex.Message}", ex),
                "TP failed to Start in time, task was cancelled. Last known service state: '{TPServiceState}'", state);
            return false;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(
                new UnableToStartThreatProtectionException($"TryStart failed with {e.GetType().Name}: {e.Message}", e),
                "TP failed to Start. Last known service state: '{TPServiceState}'", state);
            return false;
        }
        finally
        {
            // Skipped when the exception came from WaitAsync, because then nothing was acquired.
            if (acquired)
            {
                _semaphore.Release();
            }
        }
    }

    [SuppressMessage(
        "Major Code Smell",
        "S2139:Exceptions should be either logged or rethrown but not both",
        Justification = "Intentional false positive")]
    public async Task StopWithoutWaiting()
    {
        // Initialised to Stopped, so an exception thrown before the status is read logs Stopped as
        // the last known state.
        ServiceControllerStatus? state = ServiceControllerStatus.Stopped;

        try
        {
            // No cancellation token is passed, so this waits for any running start or stop to
            // finish. The finally block can release unconditionally because reaching the try
            // body's later code requires the wait to complete.
            await _semaphore.WaitAsync().ConfigureAwait(false);
            state = _serviceTp.TryGetStatus();

            // The synchronization pause is published before the status decides anything, so it is
            // requested even when the service is not running. A null pauseFor sets no pause
            // duration.
            await _eventFacade.PublishAsync(
                new PauseThreatProtectionSynchronizationRequested(pauseFor: null));

            if (state.HasValue && state.Value == ServiceControllerStatus.Running)
            {
                // The status is read right after Stop returns, with no WaitFor. A service still
                // stopping at that moment is logged as an error and is not checked again.
                await _winServiceStop.Stop().ConfigureAwait(false);

                state = _serviceTp.TryGetStatus();
                if (state is null || state.Value != ServiceControllerStatus.Stopped)
                {
                    _logger.LogError(
                        "TP service stop was not successful, exiting with service state: {TPServiceState}", state);
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception is logged and swallowed, so callers get no failure signal from this
            // method.
            _logger.LogErrorReport(
                new UnableToStopThreatProtectionException($"StopWithoutWaiting failed with last known state: {state}.", ex),
                "StopWithoutWaiting failed with last known state: {TPServiceState}", state);
        }
        finally
        {
            _semaphore.Release();
        }
    }

    public async Task<bool> TryStop(CancellationToken ct)
    {
        ServiceControllerStatus? state = null;
        var acquired = false;
        try
        {
            await _semaphore.WaitAsync(ct).ConfigureAwait(false);
            acquired = true;
            state = _serviceTp.TryGetStatus();

            // These two values are only logged; they do not affect whether the stop proceeds.
            var AllFeaturesStopped = _threatProtectionFeatureStates.AllFeaturesStopped();
            var EnabledInSettings = _settingsHelper.IsThreatProtectionEnabled();
            _logger.LogInformation(
                "TryStop - ServiceState: {ServiceState}; AllFeaturesStopped: {AllFeaturesStopped}; EnabledInSettings: {EnabledInSettings};",
                state,
                AllFeaturesStopped,
                EnabledInSettings);

            // A missing service counts as a successful stop.
            if (!state.HasValue)
            {
                _logger.LogDebug("TryStop skipped, service not found");
                return true;
            }

            if (state.HasValue && state.Value == ServiceControllerStatus.Stopped)
            {
                _logger.LogDebug("TryStop skipped due service being already stopped");
                return true;
            }

            // First attempt goes through IWinServiceManagerClient and waits up to TimeoutStop. A
            // null result means the wait timed out.
            await _winServiceStop.Stop().ConfigureAwait(false);
            state = await _serviceTp.WaitFor(ServiceControllerStatus.Stopped, _options.Value.TimeoutStop, ct).ConfigureAwait(false);
            if (state.HasValue && state.Value == ServiceControllerStatus.Stopped)
            {
                _logger.LogInformation("TryStop success using TP service directly");
            }
            else
            {
                _logger.LogError("TryStop was not successful using TP service directly, service state: {TPServiceState} (null indicates wait timeout), stopping through application service", state);
                try
                {
                    // Second attempt asks the app-side service to stop the service with a default
                    // TpServiceStop, bounded by TimeoutStop. A PipeException moves on to the third
                    // attempt through the pipe client.
                    var result = await _query.Query<Abstractions.Events.TpServiceStop, ServiceState>(default(Abstractions.Events.TpServiceStop), new QueryOptions(_options.Value.TimeoutStop), ct).ConfigureAwait(false);
                    state = result.Status;
                }
                catch (PipeException e)
                {
                    _logger.LogErrorReport(e, "Failed to stop TP service using IQuery, falling back to pipe caller");
                    await _client.StopThreatProtectionService(ct).ConfigureAwait(false);
                    state = await _serviceTp.WaitFor(ServiceControllerStatus.Stopped, _options.Value.TimeoutStop, ct).ConfigureAwait(false);
                }
                
                // After the fallbacks, anything but Stopped, including a null timeout, fails the
                // stop with false.
                if (!state.HasValue || state.Value != ServiceControllerStatus.Stopped)
                {
                    _logger.LogErrorReport(
                        new UnableToStopThreatProtectionException($"TryStop was not successful using application service, service state: {state}."),
                        "TryStop was not successful using application service, service state: {TPServiceState} (null indicates wait timeout)", state);
                    return false;
                }
            }
        }
        catch (OperationCanceledException ex)
        {
            // Cancellation of the wait, a query or WaitFor returns false. If the semaphore wait
            // was cancelled, acquired is still false.
            _logger.LogErrorReport(
                new UnableToStartThreatProtectionException($"TryStop failed with {ex.GetType().Name}: {ex.Message}", ex),
                "TP failed to Stop in time, task was cancelled. Last known service state: '{TPServiceState}'", state);
            return false;
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(
                new UnableToStopThreatProtectionException("TryStop failed with exception.", e),
                "TryStop failed with exception '{ExceptionType}'. Last known service state '{TPServiceState}'", e.GetType().Name, state);
            return false;
        }
        finally
        {
            if (acquired)
            {
                _semaphore.Release();
            }
        }
        // Reached only when the service stopped, either directly or through one of the fallbacks.
        return true;
    }

    /// <summary>
    /// Writes the monitoring URL into the scoped settings, then asks the running service for its
    /// version and records that version as the last run one. Any exception, from the URL provider,
    /// the write or the query, is logged and turns into false.
    /// </summary>
    public async Task<bool> TrySyncSettings(CancellationToken ct)
    {
        try
        {
            await _settings.Write("WebMonitoringEndpoint", await _threatProtectionUrlProvider.GetMonitoringUrl().ConfigureAwait(false));

            // ThreatProtectionException.FromPipeError is passed to the query along with default
            // QueryOptions and ct.
            var version = await _query.Query<GetThreatProtectionVersion, Version>(
                    default(GetThreatProtectionVersion),
                    ThreatProtectionException.FromPipeError,
                    default(QueryOptions),
                    ct)
                .ConfigureAwait(false);
            _logger.LogInformation(
                "Threat Protection service reports version {TPVersion}",
                version);
            // Records the version the service itself reports, not the contracts version, so
            // IsCorrectVersionRunning compares against what is actually running.
            PersistLastRunThreatProtectionVersion(version.ToString());
            return true;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "TrySyncSettings failed");
            return false;
        }
    }

    /// <summary>
    /// The in-memory field is updated at once, so version checks see it right away. The store write
    /// is handed to WhenReady under the "LastRunThreatProtectionVersion" key, so it can be deferred
    /// until the settings store is ready.
    /// </summary>
    private void PersistLastRunThreatProtectionVersion(string version)
    {
        _runningServiceVersion = version;
        _storeReadiness.WhenReady("LastRunThreatProtectionVersion", () => _settingsStore.SetLastRunThreatProtectionVersion(version));
    }

    [SuppressMessage("Major Code Smell", "S3776:Cognitive Complexity of methods should not be too high")]
    private async Task<bool> TrySyncTp(CancellationToken ct)
    {
        try
        {
            // The result is ignored; a failed settings sync does not stop the diagnostics and
            // token steps.
            await TrySyncSettings(ct).ConfigureAwait(false);
            // The diagnostics command is sent only when the feature config enables process
            // monitoring. It uses CancellationToken.None, so ct cannot cancel it.
            if (_threatProtectionFeatureConfig.CurrentValue.IsThreatProtectionProcessMonitoringEnabled)
            {
                await _commandSource.Command(default(MonitorDiagnostics), CancellationToken.None).ConfigureAwait(false);
            }

            _logger.LogDebug($"IQuery {nameof(TrySyncTp)} SecurityContext before call");
            var userContext = await _userContextProvider.GetContext().ConfigureAwait(false);
            _logger.LogDebug($"IQuery {nameof(TrySyncTp)} SecurityContext after call");
            // True only when the user is logged in and the token update failed. For a logged-out
            // user, the && short-circuits and TryUpdateToken is never called.
            var isUserLoggedIn = userContext.IsLoggedIn && !await TryUpdateToken(ct);

            if (isUserLoggedIn)
            {
                _logger.LogError("ThreatProtection failed to TryUpdateToken");
                return false;
            }
        }
        catch (Exception e)
        {
            // Exceptions from any sync step are logged and the method still returns true, so only
            // a failed token update for a logged-in user yields false.
            _logger.LogErrorReport(e, "Failed to sync TP");
        }

        return true;
    }

    private async Task<bool> TryUpdateToken(CancellationToken ct)
    {
        try
        {
            _logger.LogInformation("Updating Token");

            // The token is fetched before any command is sent, and an empty token sends nothing to
            // the service.
            var accessToken = await _tpTokenProvider.GetAccessToken(false);

            if (!string.IsNullOrEmpty(accessToken))
            {
                await _commandSource.Command(new UpdateToken(accessToken), ct).ConfigureAwait(false);
                return true;
            }
            else
            {
                // A null or empty token is reported both to developer analytics and to the log,
                // and the result is false.
                _developerAnalytics.SendDeveloperAnalyticsEvent("Access token is null or empty on token update", LogLevel.Error);
                _logger.LogError("Token is empty");
                return false;
            }
        }
        catch (Exception e)
        {
            // Exceptions from the provider or the UpdateToken command are logged and mapped to
            // false, which TrySyncTp treats as a failure only when the user is logged in.
            _logger.LogErrorReport(e, "Cannot update token");
            return false;
        }
    }
}
