using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.States;

namespace BrareVan.LorbeRel.Vpn.Services;

/// <summary>Keeps the VPN state and the time it last changed in the state registry, for the other processes to read.</summary>
internal class ConnectionStateReporter(IStateRegistry stateRegistry) : IEventHandler<VpnConnectionStateChanged>
{
    public Task Handle(VpnConnectionStateChanged notification, CancellationToken ct)
    {
        stateRegistry.Set(EventsStateKeys.VpnConnectionStatus, notification.State.State.ToString());
        stateRegistry.Set(EventsStateKeys.VpnConnectionLastStatusChange, DateTimeOffset.UtcNow.ToString("O"));
        return Task.CompletedTask;
    }
}
