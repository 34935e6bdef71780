/*
 * Coordinates how the Meshnet, auto-connect, VPN connection and last-state resume handlers react
 * to user changes and to service status changes. Both entry points take one shared AsyncLock, so a
 * user-change sequence and a status-change sequence never overlap. Inside the lock, each sequence
 * awaits its handlers one after another in a fixed order. Only user-change handling is bounded by
 * a 30-second timeout. A timeout is logged rather than thrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Meshnet.App.Services;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Startup.Ordering;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Services.AutoConnect;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;

namespace BrareVan.LorbeRel.Meshnet.App.Resiliency;

internal class MeshnetAutoConnectSynchronizer : IOnUserChange, IOnServiceStatusChange, IOrderedStep
{
    /// <summary>
    /// Shared by OnUserChangedInternal and OnServiceStatusChanged, so the two handler sequences run
    /// one at a time and one waits for the other to release it.
    /// </summary>
    private readonly AsyncLock _asyncLock = new AsyncLock();
    private readonly IMeshnetPreferencesHandler _meshnetPreferencesHandler;
    private readonly IAutoConnectPreferencesHandler _autoConnectPreferencesHandler;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    private readonly IVpnConnectionAfterRestartService _vpnConnectionAfterRestartService;
    private readonly ILogger<MeshnetAutoConnectSynchronizer> _logger;
    private readonly ILastVpnStateResumer _lastVpnStateResumer;
    private readonly IVpnConnectionService _vpnConnectionService;

    public MeshnetAutoConnectSynchronizer(
        IMeshnetPreferencesHandler meshnetPreferencesHandler,
        IAutoConnectPreferencesHandler autoConnectPreferencesHandler,
        ILogger<MeshnetAutoConnectSynchronizer> logger,
        IServiceHealthChecker serviceHealthChecker,
        IVpnConnectionService vpnConnectionService,
        IVpnConnectionAfterRestartService vpnConnectionAfterRestartService,
        ILastVpnStateResumer lastVpnStateResumer)
    {
        _meshnetPreferencesHandler = meshnetPreferencesHandler;
        _autoConnectPreferencesHandler = autoConnectPreferencesHandler;
        _serviceHealthChecker = serviceHealthChecker;
        _vpnConnectionAfterRestartService = vpnConnectionAfterRestartService;
        _logger = logger;
        _lastVpnStateResumer = lastVpnStateResumer;
        _vpnConnectionService = vpnConnectionService;
    }

    public int Weight => 110;

    /// <summary>
    /// Bounds how long OnUserChanged waits for the whole locked sequence, including time spent
    /// waiting for the lock itself.
    /// </summary>
    private static readonly TimeSpan _userChangeTimeout = TimeSpan.FromSeconds(30);

    public async Task OnUserChanged(User user, CancellationToken ct)
    {
        _logger.LogInformation("On user changed triggered {IsLoggedIn}", user.IsLoggedIn());

        using var timeoutCts = new CancellationTokenSource(_userChangeTimeout);
        try
        {
            // WaitAsync stops the wait when the timeout fires, but the timeout token is not passed
            // into OnUserChangedInternal. That work keeps running with only ct, and it can keep
            // holding the lock after this method returns.
            await OnUserChangedInternal(user, ct).WaitAsync(timeoutCts.Token);
        }
        catch (OperationCanceledException) when (timeoutCts.IsCancellationRequested && !ct.IsCancellationRequested)
        {
            // The catch filter matches only a timeout while the caller's token is still live. If
            // ct itself was cancelled, the OperationCanceledException propagates to the caller
            // instead.
            _logger.LogError("MeshnetAutoConnectSynchronizer.OnUserChanged timed out after {Timeout}", _userChangeTimeout);
        }

        _logger.LogInformation("On user changed ended");
    }

    private async Task OnUserChangedInternal(User user, CancellationToken ct)
    {
        using (await _asyncLock.LockAsync(ct))
        {
            // Readiness is read once, after the lock is acquired. All three handlers below
            // therefore get the same value, even if service health changes partway through the
            // sequence.
            bool isServiceReady = _serviceHealthChecker.IsServiceReady;

            _logger.LogInformation("Handling Meshnet on User change request");
            // The order is fixed: Meshnet preferences first, then auto-connect, then the
            // last-VPN-state resumer. Each call is awaited before the next one starts.
            await _meshnetPreferencesHandler.OnUserChanged(user, isServiceReady, ct)
                .ConfigureAwait(false);

            _logger.LogInformation("Handling Auto-connect on User change request");
            await _autoConnectPreferencesHandler.OnUserChanged(user, isServiceReady, ct)
                .ConfigureAwait(false);

            _logger.LogInformation("Handling LastVpnStateResumer on User change request");
            await _lastVpnStateResumer.OnUserChanged(user, isServiceReady, ct).ConfigureAwait(false);
        }
    }

    public async Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken ct)
    {
        _logger.LogInformation("Service status changed triggered {Status}", status.Status);

        // There is no timeout on this path. It waits for the lock with only the caller's token,
        // which can mean waiting until a running user-change sequence finishes.
        using (await _asyncLock.LockAsync(ct))
        {
            _logger.LogInformation("Handling Meshnet on service status change request {Status}", status.Status);
            // The order is Meshnet, VPN connection, VPN connection after restart, auto-connect,
            // then last-state resume. Each call is awaited in turn under the lock.
            await _meshnetPreferencesHandler.OnServiceStatusChanged(status, ct).ConfigureAwait(false);

            _logger.LogInformation("Handling VpnConnect on service status change request {Status}", status.Status);
            await _vpnConnectionService.OnServiceStatusChanged(status, ct).ConfigureAwait(false);

            _logger.LogInformation("Handling VpnConnectAfterRestart on service status change request");
            await _vpnConnectionAfterRestartService.OnServiceStatusChanged(status, ct).ConfigureAwait(false);

            _logger.LogInformation("Handling Auto-connect on service status change request");
            await _autoConnectPreferencesHandler.OnServiceStatusChanged(status, ct).ConfigureAwait(false);

            _logger.LogInformation("Handling LastVpnStateResumer on service status change {Status}", status.Status);
            await _lastVpnStateResumer.OnServiceStatusChanged(status, ct).ConfigureAwait(false);
        }

        _logger.LogInformation("Service status changed ended");
    }
}
