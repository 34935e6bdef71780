/*
 * Remembers the status of the connection being processed and, when an ENS error reports that the
 * connection limit was reached, keeps a snapshot of that status. A later timeout for the same
 * connection flow can then be skipped. SetCurrentStatus has to run before the error arrives,
 * because Handle copies whichever status is current at that moment. ShouldSkipTimeout compares the
 * flow id of the status it is given against that snapshot, and only when the feature flag is on.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;
using BrareVan.LorbeRel.Vpn.Contracts;
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Contracts.Models.Settings;

namespace BrareVan.LorbeRel.Vpn.Handlers;

internal class ConnectionLimitTracker : IConnectionLimitTracker, IEventHandler<EnsConnectionErrorOccurred>
{
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
    private readonly ILogger<ConnectionLimitTracker> _logger;

    /// <summary>
    /// Written only by SetCurrentStatus and read by Handle. It is null until the first status is
    /// set, and a limit error before then stores a null snapshot, so no timeout is skipped.
    /// </summary>
    private VpnConnectionStatus? _currentStatus;
    private VpnConnectionStatus? _statusWhenLimitReached;

    public ConnectionLimitTracker(
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ILogger<ConnectionLimitTracker> logger)
    {
        _connectionFeatureConfig = connectionFeatureConfig;
        _logger = logger;
    }

    public void SetCurrentStatus(VpnConnectionStatus status)
    {
        Interlocked.Exchange(ref _currentStatus, status);
    }

    public Task Handle(EnsConnectionErrorOccurred notification, CancellationToken ct)
    {
        if (notification.Error == EnsConnectionError.ConnectionLimitReached)
        {
            // Copies the status current at the time of the error. Later SetCurrentStatus calls
            // replace _currentStatus but leave this snapshot unchanged until the next limit error.
            Interlocked.Exchange(ref _statusWhenLimitReached, _currentStatus);
            _logger.LogInformation(
                "Connection flow {ConnectionFlowId} reached the connection limit",
                _statusWhenLimitReached?.ConnectionFlowId);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Determines whether a connection timeout should be skipped based on a
    /// connection-limit flag (set by <see cref="Handle"/>) and the current connection status.
    /// </summary>
    /// <param name="status">Status of a currently processed connection.</param>
    /// <returns><c>true</c> if the connection timeout should be skipped; otherwise, <c>false</c>.</returns>
    public bool ShouldSkipTimeout(VpnConnectionStatus status)
    {
        // Read through CurrentValue on every call, so a change to the flag applies to the next
        // check.
        if (_connectionFeatureConfig.CurrentValue.IsEnsSessionLimitReachedNotificationEnabled)
        {
            // Only non-exit-node OpenVPN UDP connections with a non-empty flow id qualify. With
            // the empty Guid excluded, a status without a flow id cannot match a snapshot that
            // also lacks one.
            if (status.Description.ServerConnectRelatedInfo is { IsExitNode: false, CurrentVpnProtocol: VpnProtocol.OpenVpnUdp }
                && status.ConnectionFlowId != Guid.Empty)
            {
                // If the snapshot has flow A, a status with flow A returns true and one with flow
                // B returns false. With no snapshot, the Guid is compared with null and the result
                // is false.
                return status.ConnectionFlowId == _statusWhenLimitReached?.ConnectionFlowId;
            }
        }

        return false;
    }
}
