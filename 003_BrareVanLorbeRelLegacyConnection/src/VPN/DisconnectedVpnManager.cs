/*
 * Stands in for a VPN manager when there is no connection. Its Status is built from the name
 * "Disconnected" only, so it has no connection value, and reading Status.Connection throws an
 * error naming this manager. Reset only logs a warning and completes at once.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

public partial class DisconnectedVpnManager : IVpnManager
{
    private readonly ILogger<DisconnectedVpnManager> _logger = null!;

    public DisconnectedVpnManager(ILogger<DisconnectedVpnManager> logger)
    {
        _logger = logger;
        Status = new VpnStatus("Disconnected");
    }

    public VpnStatus Status { get; }
    public event EventHandler<VpnStatusChangedEventArgs>? StatusChanged;
    public event EventHandler<VpnErrorOccurredEventArgs>? ErrorOccurred;
    public event EventHandler<VpnAnalyticsEventArgs>? AnalyticsEventRaised;

    public long ConnectionCancelDuration { get; set; }

    public Task Reset()
    {
        _logger.LogWarning("Reset action was called on DisconnectedVpnManager");
        return Task.CompletedTask;
    }
}
