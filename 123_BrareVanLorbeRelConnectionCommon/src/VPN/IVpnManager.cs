/*
 * VPN manager contract that exposes the current status, raises status, error and analytics events,
 * and offers a cancellable connect plus reset and deinitialization.
 */
namespace BrareVan.LorbeRel.Connection.Common.VPN;

public interface IVpnManager
{
    VpnStatus Status { get; }
    event EventHandler<VpnStatusChangedEventArgs>? StatusChanged;
    event EventHandler<VpnErrorOccurredEventArgs>? ErrorOccurred;
    event EventHandler<VpnAnalyticsEventArgs>? AnalyticsEventRaised;

    Task Connect(VpnConnection connection, CancellationToken cancellationToken);
    Task Reset();
    Task DeInitialize();
}
