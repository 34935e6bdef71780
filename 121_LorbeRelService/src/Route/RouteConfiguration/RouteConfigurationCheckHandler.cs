/*
 * Logs whether the route table and the default-route interface look right after the VPN connects
 * or disconnects, after a route is self-healed, and after a VPN error, and does so only while
 * meshnet is off. Each event handler swaps a fresh CancellationTokenSource into one shared field
 * and cancels the one it replaced, so a check still running for an older event stops before it
 * reports. The shared LogVpnConfiguredRoutesStatusOnMeshnetOff runs the checker, then lets the log
 * and analytics builders turn the results into text, a log level and a dictionary. Only after that
 * does it send the analytics and write the log.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Events;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using LorbeRel.Infrastructure.Extensions;
using LorbeRel.Service.Route.RouteConfiguration.Models;

namespace LorbeRel.Service.Route.RouteConfiguration;

internal sealed class RouteConfigurationCheckHandler : IEventHandler<OnNetworkStateChanged>,
    IEventHandler<RouteAddedBySelfHealer>, IEventHandler<MeshnetStateEvent>, IDisposable
{
    private readonly ILogger _log;
    private readonly IRouteConfigurationChecker _routeConfigurationChecker;
    private readonly ITelioBase _telioBase;
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IRouteConfigurationLogBuilder _routeConfigurationLogBuilder;
    private readonly IRouteConfigurationAnalyticsBuilder _routeConfigurationAnalyticsBuilder;

    /// <summary>
    /// Shared by all three handlers and the VPN error callback. It holds the source for the newest
    /// event, and replacing it is what cancels older checks still in flight. The initial instance
    /// serves error callbacks that arrive before any event.
    /// </summary>
    private CancellationTokenSource _loggingCancellationSource = new();

    public RouteConfigurationCheckHandler(
        ILogger<RouteConfigurationCheckHandler> log,
        IVpnConnectionManager vpnConnectionManager,
        IDeveloperAnalytics developerAnalytics,
        IRouteConfigurationLogBuilder routeConfigurationLogBuilder,
        IRouteConfigurationAnalyticsBuilder routeConfigurationAnalyticsBuilder,
        IRouteConfigurationChecker routeConfigurationChecker,
        ITelioBase telioBase)
    {
        _log = log;
        _routeConfigurationChecker = routeConfigurationChecker;
        _telioBase = telioBase;
        _vpnConnectionManager = vpnConnectionManager;
        _developerAnalytics = developerAnalytics;
        _routeConfigurationLogBuilder = routeConfigurationLogBuilder;
        _routeConfigurationAnalyticsBuilder = routeConfigurationAnalyticsBuilder;
        // VPN errors start a route check outside the event pipeline, through
        // CallbackVpnErrorOccurred.
        _vpnConnectionManager.ErrorOccurred += CallbackVpnErrorOccurred;
    }

    public async Task Handle(OnNetworkStateChanged notification, CancellationToken ct)
    {
        var newTokenSource = new CancellationTokenSource();
        // The exchange is atomic, so two events arriving together each cancel exactly the source
        // they replaced. The old source is cancelled before disposal so that a check awaiting its
        // token sees the cancellation and logs that the state changed, instead of reporting stale
        // results.
        var oldTokenSource = Interlocked.Exchange(ref _loggingCancellationSource, newTokenSource);
        oldTokenSource.TryCancel();
        oldTokenSource.Dispose();

        var newVpnState = notification.VPNState;

        // This test sits after the token swap, so an event that arrives while meshnet is on still
        // cancels a pending check even though no new one starts.
        if (_telioBase.IsMeshnetRunning)
        {
            _log.LogInformation("Ignoring routes logging, meshnet is on.");
            return;
        }

        // Any other VPN state starts no check, but the swap above has already cancelled the
        // previous one.
        if (newVpnState == VpnState.Connected || newVpnState == VpnState.Disconnected)
        {
            await LogVpnConfiguredRoutesStatusOnMeshnetOff(newVpnState, notification.ConnectionProtocol,
                "connection state changed", newTokenSource.Token).ConfigureAwait(false);
        }
    }

    public async Task Handle(RouteAddedBySelfHealer notification, CancellationToken ct)
    {
        var newTokenSource = new CancellationTokenSource();
        var oldTokenSource = Interlocked.Exchange(ref _loggingCancellationSource, newTokenSource);
        oldTokenSource.TryCancel();
        oldTokenSource.Dispose();

        if (_telioBase.IsMeshnetRunning)
        {
            _log.LogInformation("Ignoring routes logging, meshnet is on.");
            return;
        }

        _log.LogWarning("Rerunning routes' logging because route {selfHealedRoute} was self healed.",
            notification.RouteTarget.ToString());
        // The check runs as for a connected VPN, using the protocol the healer reported.
        await LogVpnConfiguredRoutesStatusOnMeshnetOff(VpnState.Connected, notification.HealedProtocol,
            "route self healed", newTokenSource.Token).ConfigureAwait(false);
    }

    public async Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
    {
        // A meshnet change starts no check. It only replaces the source, so any check begun before
        // the change is cancelled.
        var tokenSource = new CancellationTokenSource();
        var oldTokenSource = Interlocked.Exchange(ref _loggingCancellationSource, tokenSource);
        oldTokenSource.TryCancel();
        oldTokenSource.Dispose();
    }

    /// <summary>
    /// This is async void because it is an event handler, so the event raiser cannot await or catch
    /// its exceptions. That is why the body catches everything itself.
    /// </summary>
    private async void CallbackVpnErrorOccurred(object? _, VpnErrorOccurredEventArgs e)
    {
        if (_telioBase.IsMeshnetRunning)
        {
            _log.LogInformation("Ignoring routes logging, meshnet is on.");
            return;
        }

        try
        {
            // The protocol comes from the ConnectionRequest stored in the connection's Tag.
            // Without one, or when the protocol is Unknown, there is no protocol to check routes
            // against, so only a warning is logged.
            if (e.Connection.Tag is ConnectionRequest connectionRequest
                && connectionRequest.VpnProtocol != VpnProtocol.Unknown)
            {
                // Uses the current token without replacing it, so a later event cancels this check
                // but a further error does not. If e.State is neither Connected nor Disconnected,
                // nothing is logged.
                await LogVpnConfiguredRoutesStatusOnMeshnetOff(e.State, connectionRequest.VpnProtocol,
                    "Vpn Error occurred", _loggingCancellationSource.Token).ConfigureAwait(false);
                return;
            }

            _log.LogWarning(
                "Couldn't log routes, VpnErrorOccurredEventArgs did not have ConnectionRequest.");
        }
        catch (Exception ex)
        {
            _log.LogWarning(
                $"Exception caught in {GetType().Name} while trying to log because of vpn error:\n{ex}");
        }
    }

    private async Task LogVpnConfiguredRoutesStatusOnMeshnetOff(VpnState connectionState,
        VpnProtocol currentProtocol,
        string reason,
        CancellationToken ct)
    {
        try
        {
            var logMessageBuilder = new StringBuilder();
            // The header reads like "On 'route self healed' vpn state 'Connected' for protocol '…'
            // checking routing configuration ...", and the log builder appends its lines after it.
            logMessageBuilder.AppendLine(
                $"On '{reason}' vpn state '{connectionState}' for protocol '{currentProtocol}' checking routing configuration ...");

            LogLevel logLevel;
            Dictionary<string, object> dataForAnalytics;
            // Both branches first check which interface carries the default route and then check
            // the configured routes. The log builder picks the log level from both results.
            switch (connectionState)
            {
                case VpnState.Disconnected:
                    var routingCheckOnDisconnect = await _routeConfigurationChecker
                        .CheckNetworkInterfaceChosenForDefaultRoutingOnDisconnectedVpn(ct)
                        .ConfigureAwait(false);
                    // This check may repeat itself with 100 ms delays until the VPN default routes
                    // are gone. That makes this branch the slowest and the most likely to be
                    // cancelled part-way.
                    var routeCheckOnDisconnect = await _routeConfigurationChecker
                        .CheckConfiguredRoutesOnDisconnectedVpnOnMeshnetOff(ct).ConfigureAwait(false);
                    logLevel = _routeConfigurationLogBuilder.AppendLogForOnDisconnected(routingCheckOnDisconnect,
                        routeCheckOnDisconnect, logMessageBuilder);
                    dataForAnalytics = _routeConfigurationAnalyticsBuilder.BuildAnalyticsForOnDisconnected(
                        routingCheckOnDisconnect, routeCheckOnDisconnect, currentProtocol);
                    break;
                case VpnState.Connected:
                    var routingCheckOnConnected = await _routeConfigurationChecker
                        .CheckNetworkInterfaceChosenForDefaultRoutingOnConnectedVpn(currentProtocol, ct)
                        .ConfigureAwait(false);
                    // This check takes no token, so a cancellation during it is only noticed
                    // afterwards, at ThrowIfCancellationRequested.
                    var routeCheckOnConnected = await _routeConfigurationChecker
                        .CheckConfiguredRoutesOnConnectedVpnOnMeshnetOff(currentProtocol).ConfigureAwait(false);
                    logLevel = _routeConfigurationLogBuilder.AppendLogForOnConnected(routingCheckOnConnected,
                        routeCheckOnConnected, currentProtocol, logMessageBuilder);
                    dataForAnalytics = _routeConfigurationAnalyticsBuilder.BuildAnalyticsForOnConnected(
                        routingCheckOnConnected, routeCheckOnConnected, currentProtocol);
                    break;
                // Any other state is neither checked nor reported.
                default:
                    return;
            }

            // This runs after every await and before any output, so results overtaken by a newer
            // event are dropped here rather than sent or logged.
            ct.ThrowIfCancellationRequested();

            _developerAnalytics.SendDeveloperAnalyticsEvent(dataForAnalytics);
            _log.Log(logLevel, logMessageBuilder.ToString());
        }
        catch (OperationCanceledException)
        {
            // Reached through ThrowIfCancellationRequested or through a cancelled Task.Delay in
            // the disconnect retry loop, whose TaskCanceledException derives from
            // OperationCanceledException. Other exceptions propagate to the caller.
            _log.LogInformation(
                "Routing configuration couldn't be logged, VPN state changed before logging was finished.");
        }
    }

    public void Dispose()
    {
        // Stops any check still running when the handler is disposed.
        _loggingCancellationSource.Cancel();
        _loggingCancellationSource.Dispose();
    }
}
