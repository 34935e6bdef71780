/*
 * Blocks a caller until an internet-restored notification arrives, a configured number of minutes
 * passes, or the wait is cancelled. WaitForRecovery starts a keyed wait on the completion waiter
 * and then starts the network poller. Handle releases that key when InternetConnectionRestored
 * arrives during a wait, and Cancel trips the same linked token source from outside. The _waitCts
 * field is the state they share: it is non-null only while WaitForRecovery is running, and Handle
 * and Cancel do nothing without it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Security.Authentication.Login.ViewModels;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

/// <summary>
///  Waits for the wait completion waiter while monitoring the internet access status to release the waiter as well.
/// </summary>
public class NoNetRecoveryWaiter : INoNetRecoveryWaiter, IEventHandler<InternetConnectionRestored>
{
    /// <summary>
    /// Static, so every instance in the process uses the same key to pair Wait with Release.
    /// </summary>
    private static readonly Guid _waitId = Guid.NewGuid();

    private readonly IHandlerCompletionWaiter _completionWaiter;
    private readonly ILoginNetworkPoller _networkPoller;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<LoginFeatureConfig> _featureConfig;
    private readonly ILogger<NoNetRecoveryWaiter> _logger;
    private CancellationTokenSource? _waitCts;

    /// <summary>
    /// Initializes a new instance of the <see cref="NoNetRecoveryWaiter"/> class.
    /// </summary>
    public NoNetRecoveryWaiter(
        IHandlerCompletionWaiter completionWaiter,
        ILoginNetworkPoller networkPoller,
        IDeveloperAnalytics developerAnalytics,
        IOptionsMonitor<LoginFeatureConfig> featureConfig,
        ILogger<NoNetRecoveryWaiter> logger)
    {
        _completionWaiter = completionWaiter;
        _networkPoller = networkPoller;
        _developerAnalytics = developerAnalytics;
        _featureConfig = featureConfig;
        _logger = logger;
    }

    public async Task<bool> WaitForRecovery(CancellationToken ct)
    {
        // A timeout of zero or less turns the wait off: no poller starts and the result is false.
        if (_featureConfig.CurrentValue.NoNetRecoveryTimeoutInMins <= 0)
        {
            _logger.LogWarning(
                "No-net recovery timeout is {Minutes} min, not waiting for the connection.",
                _featureConfig.CurrentValue.NoNetRecoveryTimeoutInMins);
            return false;
        }

        // Linked to the caller's token, so the caller, the timer or Cancel can each end the wait;
        // with the default of 60 the timer fires after 60 minutes.
        using var waitCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        waitCts.CancelAfter(TimeSpan.FromMinutes(_featureConfig.CurrentValue.NoNetRecoveryTimeoutInMins));
        // Set before the wait and the poller start, so a restored event that arrives once polling
        // begins finds an active wait to release.
        _waitCts = waitCts;

        var recoveryTask = _completionWaiter.Wait(_waitId, waitCts.Token);
        var isRecovered = false;
        try
        {
            _networkPoller.Start();
            await recoveryTask.ConfigureAwait(false);
            _logger.LogInformation("Internet connection restored, resuming the startup flow.");
            isRecovered = true;
            return true;
        }
        catch (OperationCanceledException) when (!ct.IsCancellationRequested)
        {
            // Reached when the timer or Cancel ends the wait; if the caller's own token was
            // cancelled, the filter lets the exception propagate instead.
            _logger.LogInformation("Stopped waiting for the internet connection without recovering it.");
            return false;
        }
        finally
        {
            // Cleared on every exit so later Handle and Cancel calls do nothing; the poller is
            // stopped only on the paths that did not recover.
            _waitCts = null;
            if (!isRecovered)
            {
                _networkPoller.Stop();
            }
        }
    }

    public void Cancel()
    {
        // Copied to a local so the null check and the Cancel call use the same source even if the
        // wait's finally block clears the field in between.
        var waitCts = _waitCts;
        if (waitCts is null)
        {
            return;
        }

        _logger.LogInformation("Cancelling the wait for the internet connection.");

        try
        {
            waitCts.Cancel();
        }
        catch (ObjectDisposedException)
        {
            // Wait has already completed and the linked source has been disposed.
        }
    }

    public Task Handle(InternetConnectionRestored notification, CancellationToken cancellationToken)
    {
        // Restored notifications outside a wait are ignored and send no analytics.
        if (_waitCts is null)
        {
            return Task.CompletedTask;
        }

        _developerAnalytics.SendDeveloperAnalyticsEvent("no_net_recovery_network_restored");
        _completionWaiter.Release(_waitId);
        return Task.CompletedTask;
    }
}
