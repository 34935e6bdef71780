using System;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.Telio.Management.Entities;
using Liberation.Vpn.VPN;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace Liberation.Vpn.Telio.Management.Interfaces;

public interface ITelioConnector
{
    Task SendConnectCommand(VpnConnection connection, CancellationToken ct);

    Task SendDisconnectCommand();

    Task Deinitialize();

    Task StopAndCleanAdapter();

    event EventHandler<TelioEventArgs> StateChanged;

    event EventHandler<ResultException>? ErrorOccurred;

    string TelioVersion { get; }
}
