/*
 * Keeps Monitor data fresh for the logged-in user. A periodic task calls Refresh every six hours,
 * but only while a user is logged in, and the feature flag gates every fetch. User-change events
 * start or stop the task and reset its timestamps under _taskGate. Status changes, resuming from
 * sleep with stale data and reconnecting after a failed fetch all call RefreshNow, which fetches
 * and then resets the running task. Fetch records when the last successful fetch happened,
 * IsDataStale compares that against RefreshInterval, and TryClaimNetworkRetry limits reconnection
 * retries to one per minute.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Monitor.Models;
using BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Models.Application;

namespace BrareVan.LorbeRel.Monitor.Data;

internal sealed class MonitorRefreshScheduler
    : IMonitorRefreshScheduler,
        IOnUserChange,
        IOnUserStatusChange,
        IDisposable
{
    /// <summary>
    /// Both the task's cadence and the age at which IsDataStale treats the last success as stale.
    /// </summary>
    internal static readonly TimeSpan RefreshInterval = TimeSpan.FromHours(6);
    /// <summary>
    /// Minimum gap between reconnection-driven retries, compared in ticks by TryClaimNetworkRetry.
    /// </summary>
    internal static readonly TimeSpan NetworkRetryInterval = TimeSpan.FromMinutes(1);

    private readonly IMonitorManager _monitorManager;
    private readonly IOptionsMonitor<MonitorFeatureConfig> _featureConfig;
    private readonly ISystemEventBus _systemEventBus;
    private readonly ICurrentNetwork _currentNetwork;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<MonitorRefreshScheduler> _logger;
    private readonly IPeriodicTask _refreshTask;
    /// <summary>
    /// Serialises the start, stop and reset of _refreshTask and the writes to _startedForUserId
    /// between OnUserChanged and RefreshNow.
    /// </summary>
    private readonly object _taskGate = new();

    // null until the task is started for a logged-in user — the task is idle while logged out.
    private int? _startedForUserId;

    // Wall-clock ticks of the last successful refresh. Written by the refresh thread, read by
    // event-bus and broker-notification threads — Volatile guards against stale register reads.
    private long _lastSuccessUtcTicks = DateTimeOffset.MinValue.UtcTicks;

    // Rate-limiter for reconnection-driven retries; same Volatile rationale as _lastSuccessUtcTicks.
    private long _lastNetworkRetryUtcTicks = DateTimeOffset.MinValue.UtcTicks;

    public MonitorRefreshScheduler(
        IMonitorManager monitorManager,
        IPeriodicTaskFactory periodicTaskFactory,
        IOptionsMonitor<MonitorFeatureConfig> featureConfig,
        ISystemEventBus systemEventBus,
        ICurrentNetwork currentNetwork,
        TimeProvider timeProvider,
        ILogger<MonitorRefreshScheduler> logger)
    {
        _monitorManager = monitorManager;
        _featureConfig = featureConfig;
        _systemEventBus = systemEventBus;
        _currentNetwork = currentNetwork;
        _timeProvider = timeProvider;
        _logger = logger;
        // The task is created here but only started in OnUserChanged, while the events subscribed
        // below can fire earlier, so the handlers check IsRunning first.
        _refreshTask = periodicTaskFactory.Create(RefreshInterval);
        _systemEventBus.PowerModeChanged += OnPowerModeChanged;
        _currentNetwork.NetworkChanged += OnNetworkChanged;
    }

    public Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        lock (_taskGate)
        {
            // Logged out: reset the per-user cadence and stop the task. Restarting it would keep
            // fetching while logged out.
            if (!user.IsLoggedIn())
            {
                _startedForUserId = null;
                _lastSuccessUtcTicks = DateTimeOffset.MinValue.UtcTicks;
                _lastNetworkRetryUtcTicks = DateTimeOffset.MinValue.UtcTicks;
                _refreshTask.Stop();
                return Task.CompletedTask;
            }

            // Same user with a running task: cadence and timestamps stay untouched, so a repeated
            // event does not force another immediate fetch.
            if (_startedForUserId == user.Id && _refreshTask.IsRunning)
            {
                return Task.CompletedTask;
            }

            // A new user or a stopped task resets both timestamps, so the previous user's success
            // cannot mark this user's data as fresh, then the task starts with an immediate first
            // Refresh.
            _startedForUserId = user.Id;
            _lastSuccessUtcTicks = DateTimeOffset.MinValue.UtcTicks;
            _lastNetworkRetryUtcTicks = DateTimeOffset.MinValue.UtcTicks;
            _refreshTask.Start(Refresh, startImmediately: true);
        }

        return Task.CompletedTask;
    }

    public async Task OnUserStatusChanged(User user, CancellationToken cancellationToken)
    {
        if (user.IsLoggedIn())
        {
            await RefreshNow();
        }
    }

    public async Task<bool> RefreshNow()
    {
        if (!IsPillarEnabled)
        {
            return false;
        }

        // The fetch runs outside the lock, so a slow network call does not block OnUserChanged.
        var success = await Fetch();

        // Only a started task has a cadence to reschedule.
        lock (_taskGate)
        {
            if (_startedForUserId is not null && _refreshTask.IsRunning)
            {
                _refreshTask.Reset();
            }
        }

        return success;
    }

    public void Dispose()
    {
        _systemEventBus.PowerModeChanged -= OnPowerModeChanged;
        _currentNetwork.NetworkChanged -= OnNetworkChanged;
        _refreshTask.Dispose();
    }

    private async Task<bool> Refresh(CancellationToken cancellationToken)
    {
        // Periodic callback: returns false without fetching when the pillar flag is off, and
        // unlike RefreshNow it never resets the task.
        return IsPillarEnabled && await Fetch();
    }

    private async Task<bool> Fetch()
    {
        var success = await _monitorManager.TryRefreshState();

        // TryRefreshState's result and the stored FetchStatus are checked separately, and only a
        // Success status advances the timestamp used by IsDataStale.
        if (_monitorManager.CurrentData.FetchStatus is FetchStatus.Success)
        {
            Volatile.Write(ref _lastSuccessUtcTicks, _timeProvider.GetUtcNow().UtcTicks);
        }

        return success;
    }

    private void OnPowerModeChanged(object? sender, SystemPowerModes currentPowerMode)
    {
        if (currentPowerMode == SystemPowerModes.Resume && IsDataStale())
        {
            _logger.LogDebug("Resumed from sleep with stale Monitor data, refreshing.");
            // The handler is synchronous, so the task is not awaited and is handed to SafeIgnore
            // with the logger.
            RefreshNow().SafeIgnore(_logger);
        }
    }

    private void OnNetworkChanged(object? sender, NetworkChangedEventArgs e)
    {
        // Retries only on a connect event while the task runs and the last fetch failed, so
        // disconnects, the logged-out state and healthy data are ignored.
        if (e.NetworkState is not NetworkState.Connected
            || !_refreshTask.IsRunning
            || _monitorManager.CurrentData.FetchStatus is not FetchStatus.Failed)
        {
            return;
        }

        // The reconnect event can fire more than once per connection; throttle in time instead
        // of requiring a real Failed -> Connected -> Failed -> Connected state transition.
        if (TryClaimNetworkRetry())
        {
            _logger.LogDebug("Network reconnected after a failed Monitor fetch, retrying.");
            RefreshNow().SafeIgnore(_logger);
        }
    }

    private bool TryClaimNetworkRetry()
    {
        var now = _timeProvider.GetUtcNow().UtcTicks;
        var lastRetry = Volatile.Read(ref _lastNetworkRetryUtcTicks);

        // Two reconnect events at the same instant both pass the time check, but only one
        // CompareExchange still finds lastRetry unchanged and wins. Because the field starts at
        // MinValue ticks, the first retry always passes the time check.
        return now - lastRetry >= NetworkRetryInterval.Ticks
            && Interlocked.CompareExchange(ref _lastNetworkRetryUtcTicks, now, lastRetry) == lastRetry;
    }

    private bool IsPillarEnabled => _featureConfig.CurrentValue.IsMonitorPillarEnabled;

    private bool IsDataStale()
    {
        // Data never counts as stale while the pillar is off or logged out, so resuming from sleep
        // does not fetch in those states.
        if (!IsPillarEnabled || !_refreshTask.IsRunning)
        {
            return false;
        }

        var lastSuccess = Volatile.Read(ref _lastSuccessUtcTicks);

        // For example, with the last success at 09:00 and resume at 15:00, six hours have passed
        // and the data is stale, while at 14:59 it is not. Before any success, the MinValue start
        // makes the data count as stale.
        return _timeProvider.GetUtcNow().UtcTicks - lastSuccess >= RefreshInterval.Ticks;
    }
}
