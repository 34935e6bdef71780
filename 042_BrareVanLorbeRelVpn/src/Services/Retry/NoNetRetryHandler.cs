/*
 * Detects a missing internet connection while the VPN is connecting, and restarts the connection
 * through the retry startup service when none is found. On each Connecting state it waits a
 * configurable delay and then probes the network. If the probe succeeds, it resets retry counters
 * and publishes NoNetCheckPassed; if it fails, it sends analytics and calls RetryConnection. A
 * Nothello link hint while connecting over ValsaLia probes at once, without the delay. One
 * CancellationTokenSource is shared and swapped atomically. A newer Connecting check cancels the
 * previous one, and Disconnected or a VPN manager error cancels whatever check is pending.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using BrareVan.LorbeRel.Vpn.Helpers;
using LorbeRel.Service.Contracts.Models.Settings;

namespace BrareVan.LorbeRel.Vpn.Services.Retry;

public class NoNetRetryHandler
    : IEventHandler<VpnConnectionStateChanged>,
        IEventHandler<TelioLinkStateChanged>,
        IEventHandler<VpnManagerErrorOccurred>
{
    private readonly ICurrentNetwork _currentNetwork;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    private readonly IConnectionRetryStartupService _retryStartupService;
    private readonly INoNetAnalyticsSendFacade _noNetAnalyticsSendFacade;
    private readonly IEventFacade _eventFacade;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<NoNetRetryHandler> _logger;
    /// <summary>
    /// Replaced or cleared only through Interlocked.Exchange; whichever call swaps a source out
    /// cancels and disposes it.
    /// </summary>
    private CancellationTokenSource? _noNetCheckTokenSource;

    public NoNetRetryHandler(
        ICurrentNetwork currentNetwork,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        IConnectionRetryStartupService retryStartupService,
        INoNetAnalyticsSendFacade noNetAnalyticsSendFacade,
        IEventFacade eventFacade,
        IVpnConnectionStateService vpnConnectionStateService,
        TimeProvider timeProvider,
        ILogger<NoNetRetryHandler> logger
    )
    {
        _currentNetwork = currentNetwork;
        _featureConfig = featureConfig;
        _retryStartupService = retryStartupService;
        _noNetAnalyticsSendFacade = noNetAnalyticsSendFacade;
        _eventFacade = eventFacade;
        _vpnConnectionStateService = vpnConnectionStateService;
        _timeProvider = timeProvider;
        _logger = logger;
    }

    public async Task Handle(VpnConnectionStateChanged notification, CancellationToken ct)
    {
        // Cancelling here stops a pending check from starting a retry for a connection that has
        // already ended.
        if (notification.State.State == global::LorbeRel.Core.Models.Vpn.VpnState.Disconnected)
        {
            CancelNoNetCancellationToken();
            return;
        }

        // Every state other than Connecting and Disconnected leaves any running check untouched.
        if (notification.State.State != global::LorbeRel.Core.Models.Vpn.VpnState.Connecting)
        {
            return;
        }

        // Cancellation from ct, or from a newer check or disconnect, ends the handler quietly
        // instead of propagating.
        try
        {
            await RunInitialNoNetCheck(notification, ct).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return;
        }
    }

    public async Task Handle(TelioLinkStateChanged notification, CancellationToken ct)
    {
        if (notification.NewState != LinkState.Nothello)
        {
            return;
        }

        // Link hints are acted on only while connecting over ValsaLia. If ActiveServer is null,
        // the protocol compares as null, so the hint is ignored.
        if (
            _vpnConnectionStateService.CurrentState.State != global::LorbeRel.Core.Models.Vpn.VpnState.Connecting
            || _vpnConnectionStateService.CurrentState.ActiveServer?.ServerConnectRelatedInfo.CurrentVpnProtocol
                != global::LorbeRel.Core.Models.Vpn.VpnProtocol.ValsaLia
        )
        {
            return;
        }

        // Sent before the probe, so every qualifying hint is counted once, whether it later proves
        // true or false.
        _noNetAnalyticsSendFacade.SendTelioHintingDetectedNoNet();
        try
        {
            // This path neither creates nor uses the shared no-net token, so later Connecting,
            // Disconnected or error events do not cancel it.
            var isConnectedToInternet = await _currentNetwork
                .IsConnectedToInternet(ct)
                .ConfigureAwait(false);
            // Internet is reachable, so the hint was a false alarm. Server rotation and connection
            // counts are reset, but unlike the initial check, RetryCycle is left as it is.
            if (isConnectedToInternet)
            {
                await _eventFacade
                    .Publish(new ResetServerRotatedAndConnectionCountMessage(), ct)
                    .ConfigureAwait(false);
                _noNetAnalyticsSendFacade.SendTelioHintingFalsePositive();
                return;
            }
            _noNetAnalyticsSendFacade.SendTelioHintingTruePositive();
            await StartRetry(global::LorbeRel.Core.Models.Analytics.RetryAnalytic.HintingOnNoNet)
                .ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            return;
        }
    }

    public Task Handle(VpnManagerErrorOccurred notification, CancellationToken ct)
    {
        // Nothing is awaited, so a completed task is returned.
        CancelNoNetCancellationToken();
        return Task.CompletedTask;
    }

    private async Task RunInitialNoNetCheck(
        VpnConnectionStateChanged notification,
        CancellationToken ct
    )
    {
        // A missing ConnectionParameters counts as false.
        var isFromNoNet = notification.State.ConnectionParameters?.FromNoNet == true;
        // Created before the delay, so a Disconnected, error or newer Connecting event during the
        // wait cancels this run. Task.Delay then throws OperationCanceledException, which Handle
        // catches.
        var noNetToken = InitializeNewNoNetCancellationToken();

        await DelayInitialNoNetCheck(noNetToken).ConfigureAwait(false);

        // Probes with the no-net token rather than ct, so superseding events can abort the probe
        // itself.
        var isConnectedToInternet = await _currentNetwork
            .IsConnectedToInternet(noNetToken)
            .ConfigureAwait(false);
        if (isConnectedToInternet)
        {
            // Counters are reset first. The restored-connection event is sent only when this
            // connection came from a no-net retry and has an id.
            await ResetRetryCounters(noNetToken, ct).ConfigureAwait(false);
            if (isFromNoNet)
            {
                if (notification.State.ConnectionId.HasValue)
                {
                    _noNetAnalyticsSendFacade.TrySendConnectionRestored(
                        notification.State.ConnectionParameters?.AnalyticsData?.RetryAnalytic,
                        notification.State.ConnectionId.Value
                    );
                }
            }
            return;
        }

        // A false probe result after cancellation is not taken as "no internet", so a superseded
        // run never starts a retry.
        if (noNetToken.IsCancellationRequested)
        {
            return;
        }

        _noNetAnalyticsSendFacade.SendInitialNoNetDetected();
        await StartRetry(global::LorbeRel.Core.Models.Analytics.RetryAnalytic.InitialNoNet).ConfigureAwait(false);
    }

    private async Task ResetRetryCounters(CancellationToken noNetToken, CancellationToken ct)
    {
        // RetryCycle is zeroed only while still Connecting and not superseded. Both messages are
        // published either way, using ct rather than the no-net token.
        if (
            _vpnConnectionStateService.CurrentState.State == global::LorbeRel.Core.Models.Vpn.VpnState.Connecting
            && !noNetToken.IsCancellationRequested
        )
        {
            var parameters = _vpnConnectionStateService.ConnectionParameters;
            if (parameters != null)
            {
                parameters.RetryCycle = 0;
            }
        }
        await _eventFacade
            .Publish(new NoNetCheckPassed(), ct)
            .ConfigureAwait(false);
        await _eventFacade
            .Publish(new ResetServerRotatedAndConnectionCountMessage(), ct)
            .ConfigureAwait(false);
    }

    private async Task StartRetry(global::LorbeRel.Core.Models.Analytics.RetryAnalytic retryAnalytic)
    {
        // The trigger is written onto the same parameters object passed to RetryConnection. Null
        // parameters, or missing AnalyticsData, skip the tag but are still passed on.
        var parameters = _vpnConnectionStateService.ConnectionParameters;
        if (parameters?.AnalyticsData != null)
        {
            parameters.AnalyticsData.RetryAnalytic = retryAnalytic;
        }
        await _retryStartupService
            .RetryConnection(parameters, true, true, false)
            .ConfigureAwait(false);
    }

    private async Task DelayInitialNoNetCheck(CancellationToken ct)
    {
        var config = _featureConfig.CurrentValue;
        // Zero or negative disables the wait. For example, 1500 waits 1.5 seconds, measured on the
        // injected TimeProvider.
        if (config.InitialNoNetCheckDelayMs <= 0)
        {
            return;
        }

        _logger.LogInformation(
            "Delaying initial no net check for {InitialNoNetCheckDelayMs} ms",
            config.InitialNoNetCheckDelayMs
        );

        await Task.Delay(
                TimeSpan.FromMilliseconds(config.InitialNoNetCheckDelayMs),
                _timeProvider,
                ct
            )
            .ConfigureAwait(false);
    }

    private CancellationToken InitializeNewNoNetCancellationToken()
    {
        var newSource = new CancellationTokenSource();
        var newToken = newSource.Token;

        // Installing the new source and taking the old one happens in one step. Each outgoing
        // source is therefore cancelled by exactly one caller, even when Connecting events
        // overlap.
        var oldSource = Interlocked.Exchange(ref _noNetCheckTokenSource, newSource);
        // Cancel runs before Dispose so that code awaiting the old token observes cancellation.
        oldSource?.Cancel();
        oldSource?.Dispose();

        return newToken;
    }

    private void CancelNoNetCancellationToken()
    {
        // Setting the field to null means a later Disconnected or error event finds nothing to
        // cancel and does no work.
        var source = Interlocked.Exchange(ref _noNetCheckTokenSource, null);
        source?.Cancel();
        source?.Dispose();
    }
}
