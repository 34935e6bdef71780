/*
 * Reacts to a ConnectionRetryEndedMessage by disconnecting the VPN and returning that task so the
 * caller can await it; the cancellation token is not passed on.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;

namespace BrareVan.LorbeRel.Vpn.Services;

public class ConnectionRetryEndedHandler : IEventHandler<ConnectionRetryEndedMessage>
{
    private readonly IVpnConnectionService _connectionService;

    public ConnectionRetryEndedHandler(IVpnConnectionService connectionService)
    {
        _connectionService = connectionService;
    }

    public Task Handle(ConnectionRetryEndedMessage notification, CancellationToken cancellationToken)
    {
        return _connectionService.Disconnect();
    }
}
