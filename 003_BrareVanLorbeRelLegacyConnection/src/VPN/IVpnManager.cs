/*
 * Contract for an asynchronous VPN manager that exposes its current VpnStatus, status-change,
 * error and analytics events, and connect, reset and deinitialize operations, where connecting
 * takes a cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

public interface IVpnManager
{
    VpnStatus Status { get; }

    event EventHandler<VpnStatusChangedEventArgs> StatusChanged;

    event EventHandler<VpnErrorOccurredEventArgs> ErrorOccurred;

    event EventHandler<VpnAnalyticsEventArgs> AnalyticsEventRaised;

    Task Connect(VpnConnection connection, CancellationToken cancellationToken);

    Task Reset();

    Task DeInitialize();
}
