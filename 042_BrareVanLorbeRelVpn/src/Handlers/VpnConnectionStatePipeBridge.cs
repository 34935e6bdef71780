/*
 * Forwards in-process VPN state changes to the pipe pub/sub channel and answers the active-status
 * query over it. Each state change publishes two events: whether the VPN is connected, and whether
 * it is active, meaning in any state except Disconnected. The query handler is registered in the
 * constructor and removed in Dispose.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Handlers;

internal sealed class VpnConnectionStatePipeBridge : IEventHandler<VpnConnectionStateChanged>, IDisposable
{
    private readonly IEventSource _eventSource;
    private readonly IQuery _queryTarget;

    private readonly IVpnConnectionStateService _vpnConnectionStateService;

    public VpnConnectionStatePipeBridge(IEventSource eventSource,
        IQuery queryTarget,
        IVpnConnectionStateService vpnConnectionStateService)
    {
        _eventSource = eventSource;
        _queryTarget = queryTarget;
        _vpnConnectionStateService = vpnConnectionStateService;

        // The registration stays in place until Dispose unregisters it, and the result of
        // TryRegister is not checked.
        _queryTarget.TryRegister<GetVpnConnectionActiveStatus, bool>(
            HandleVpnConnectionActiveStatus
        );
    }

    public Task Handle(VpnConnectionStateChanged notification, CancellationToken token)
    {
        _eventSource.Publish(
            new VpnConnectionStatePushed(notification.State.State == VpnState.Connected),
            token
        );

        // Active also covers Connecting and every other non-Disconnected state, so this event can
        // be true while the connected event above is false.
        _eventSource.Publish(
            new VpnActiveStateChanged(notification.State.State != VpnState.Disconnected),
            token
        );

        return Task.CompletedTask;
    }

    private Task<bool> HandleVpnConnectionActiveStatus(GetVpnConnectionActiveStatus getVpnConnectionActiveStatus)
    {
        // Reads the service's current state at query time instead of the last notification
        // received.
        return Task.FromResult(_vpnConnectionStateService.VpnState != VpnState.Disconnected);
    }

    public void Dispose()
    {
        _queryTarget.Unregister<GetVpnConnectionActiveStatus, bool>();
    }
}
