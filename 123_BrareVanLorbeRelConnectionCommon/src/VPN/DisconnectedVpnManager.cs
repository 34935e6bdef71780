/*
 * IVpnManager for the disconnected state. Its Status has no connection, so reading
 * Status.Connection throws InvalidOperationException. Only Reset does anything: it logs a warning
 * and completes. Connect, Reconnect, AttachConnectionKeeper and DeInitialize throw
 * NotImplementedException.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Common.VPN;

public class DisconnectedVpnManager : IVpnManager
{
    private readonly ILogger<DisconnectedVpnManager> _logger;
    public DisconnectedVpnManager(ILogger<DisconnectedVpnManager> logger)
    {
        _logger = logger;
        // Built from the manager name only, so "Disconnected" appears in the exception text if
        // Connection is read.
        Status = new VpnStatus("Disconnected");
    }
    #region Events

    public event EventHandler<VpnStatusChangedEventArgs>? StatusChanged;
    public event EventHandler<VpnErrorOccurredEventArgs>? ErrorOccurred;
    public event EventHandler<VpnAnalyticsEventArgs>? AnalyticsEventRaised;

    #endregion
    public VpnStatus Status { get; }
    public long ConnectionCancelDuration { get; set; }
    public Task Connect(VpnConnection connection, CancellationToken ct)
    {
        throw new NotImplementedException();
    }

    public Task Reconnect(VpnConnection connection, CancellationToken ct)
    {
        throw new NotImplementedException();
    }

    public Task Reset()
    {
        _logger.LogWarning("Reset action was called on DisconnectedVpnManager");
        return Task.CompletedTask;
    }

    public void AttachConnectionKeeper(ConnectionKeeper keeper)
    {
        throw new NotImplementedException();
    }

    public Task DeInitialize()
    {
        throw new NotImplementedException();
    }
}
