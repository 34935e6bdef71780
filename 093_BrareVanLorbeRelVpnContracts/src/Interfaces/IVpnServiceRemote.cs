/*
 * Contract for the remote VPN service: it connects with settings plus a connection id and a flow
 * id, disconnects and returns the current connection. It reports state changes and errors through
 * two events.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IVpnServiceRemote
{
    event EventHandler<ConnectionStateChangedArgs> VpnStateChangedEvent;
    event EventHandler<ConnectionErrorOccurredArgs> VpnErrorOccurredEvent;

    /// <summary>
    /// The bool result reports the outcome of the request; failures after it may still arrive
    /// through VpnErrorOccurredEvent.
    /// </summary>
    Task<bool> Connect(
        VpnConnectionSettings settings,
        Guid connectionId,
        Guid connectionFlowId,
        CancellationToken ct = default);

    Task Disconnect();

    Task<VpnConnectionStatus> GetCurrentConnection();
}
