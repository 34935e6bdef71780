/*
 * Base for events that report a VPN connection status change. The protected constructor copies the
 * server, state, duration, connection and flow ids, the optional provider version and the
 * reconnect flag into get-only properties, so an event's values are fixed once it is built.
 * Subclasses add their own data and pass the rest through.
 */
using System;
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public abstract class AbstractVpnConnectionStatusChanged : IEvent
{
    /// <summary>
    /// A subclass that omits the last two arguments gets a null provider version and a reconnect
    /// flag of false.
    /// </summary>
    protected AbstractVpnConnectionStatusChanged(
        ServerDescription server,
        VpnState state,
        TimeSpan vpnConnectionDuration,
        Guid connectionId,
        Guid connectionFlowId,
        string? vpnProviderVersion = null,
        bool isReconnecting = false)
    {
        ServerDescription = server;
        State = state;
        VpnConnectionDuration = vpnConnectionDuration;
        ConnectionId = connectionId;
        ConnectionFlowId = connectionFlowId;
        VPNProviderVersion = vpnProviderVersion;
        IsReconnecting = isReconnecting;
    }

    public Guid ConnectionId { get; }

    public Guid ConnectionFlowId { get; }

    public ServerDescription ServerDescription { get; }

    public VpnState State { get; }

    public TimeSpan VpnConnectionDuration { get; }

    public string? VPNProviderVersion { get; }

    public bool IsReconnecting { get; }
}
