/*
 * Polls on a fixed interval, and also on network-change events, until the API check reports
 * availability. It then stops itself and publishes InternetConnectionRestored. Start subscribes to
 * NetworkChanged and starts the periodic task at once; Stop and a successful check both stop the
 * timer and unsubscribe. Each tick hands the check to the thread pool and returns immediately, so
 * a flag stops checks from overlapping, and the timer's running state guards against publishing
 * twice.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

public class LoginNetworkPoller : ILoginNetworkPoller
{
    private readonly ICurrentNetwork _currentNetwork;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<LoginNetworkPoller> _logger;
    private readonly IPeriodicTask _pollingTimer;
    /// <summary>
    /// Set while a check is in flight; accessed through Volatile because checks run on thread pool
    /// threads.
    /// </summary>
    private bool _isNetworkCheckRunning;
    /// <summary>
    /// True once a failure has been logged as an error, so repeats log as warnings; it is cleared
    /// only when a check reports the API unavailable.
    /// </summary>
    private bool _hasReportedFailure;

    public LoginNetworkPoller(
        ICurrentNetwork currentNetwork,
        IEventFacade eventFacade,
        IPeriodicTaskFactory periodicTaskFactory,
        ILogger<LoginNetworkPoller> logger,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _currentNetwork = currentNetwork;
        _eventFacade = eventFacade;
        _logger = logger;
        // The interval is read once here, so later changes to the monitored option do not affect
        // this timer.
        _pollingTimer = periodicTaskFactory.Create(TimeSpan.FromMilliseconds(featureConfig.CurrentValue.LoginNoNetBannerPollingIntervalMs));
    }

    public void Start()
    {
        // Makes repeated Start calls harmless: the handler is not subscribed twice.
        if (_pollingTimer.IsRunning)
        {
            _logger.LogInformation("Polling already running — skipped start.");

            return;
        }

        _logger.LogInformation("Starting polling for internet availability.");

        _currentNetwork.NetworkChanged += HandleNetworkChanged;
        // startImmediately makes the first check run now instead of after one interval.
        _pollingTimer.Start(PeriodicCheckNetworkConnection, startImmediately: true);
    }

    public void Stop()
    {
        if (!_pollingTimer.IsRunning)
        {
            return;
        }

        _logger.LogInformation("Stopping polling for internet availability.");
        StopPolling();
    }

    private void StopPolling()
    {
        _pollingTimer.Stop();
        _currentNetwork.NetworkChanged -= HandleNetworkChanged;
    }

    private void HandleNetworkChanged(object? sender, NetworkChangedEventArgs e)
    {
        // Ignore stale event removal
        if (!_pollingTimer.IsRunning)
        {
            return;
        }

        _logger.LogDebug("Network change event fired, retrying internet check.");
        // Triggers a check outside the schedule, so a network change is noticed without waiting
        // for the next interval.
        _pollingTimer.RunNow();
    }

    private Task PeriodicCheckNetworkConnection(CancellationToken ct)
    {
        // The periodic task sees completion immediately and does not wait for the API call, which
        // is why overlap is guarded separately by _isNetworkCheckRunning.
        _ = Task.Run(() => CheckNetworkConnection(ct), ct);

        return Task.CompletedTask;
    }

    private async Task CheckNetworkConnection(CancellationToken ct)
    {
        Stopwatch? stopwatch = null;
        var ownsCheck = false;
        try
        {
            // A tick that finds a check in flight returns with ownsCheck still false, so the
            // finally block leaves the other check's flag alone.
            if (Volatile.Read(ref _isNetworkCheckRunning))
            {
                _logger.LogDebug("Internet check is still running from previous polling interval, returning.");

                return;
            }

            Volatile.Write(ref _isNetworkCheckRunning, true);
            ownsCheck = true;
            stopwatch = Stopwatch.StartNew();

            if (!await _currentNetwork.IsMelranexApiAvailable(ct))
            {
                _hasReportedFailure = false;

                return;
            }

            // Guard against concurrent task in the flight, so no second event is published
            if (_pollingTimer.IsRunning)
            {
                // The poller stops before publishing because the awaited handler may call Start
                // again after a failed login, and Start returns early while the timer is running.
                StopPolling();
                await _eventFacade.PublishAsync(new InternetConnectionRestored(), ct).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException e)
        {
            _logger.LogDebug("Internet check cancelled: {Message}", e.Message);
        }
        catch (Exception e)
        {
            if (!_hasReportedFailure)
            {
                _logger.LogError("Failed to check internet connection: {Exception}", e);
                _hasReportedFailure = true;
            }
            else
            {
                _logger.LogWarning("Repeated failure to check internet connection: {Message}", e.Message);
            }
        }
        finally
        {
            // Only the check that set the flag clears it.
            if (ownsCheck)
            {
                Volatile.Write(ref _isNetworkCheckRunning, false);
            }

            // The stopwatch is null when a check returned early, so 0 ms is logged.
            _logger.LogInformation("Polling interval complete: {ms} ms", stopwatch?.ElapsedMilliseconds ?? 0);
        }
    }
}
