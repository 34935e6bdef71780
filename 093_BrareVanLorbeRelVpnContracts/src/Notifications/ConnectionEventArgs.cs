/*
 * Abstract base for connection event arguments. The protected constructor stores the server,
 * connection and flow ids, state, reconnect flag, duration and optional provider version in
 * get-only properties, giving subclasses a shared read-only core. It carries the same data as the
 * status-changed event base, but takes its arguments in a different order.
 */
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using System;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public abstract class ConnectionEventArgs
{
    protected ConnectionEventArgs(ServerDescription serverDescription, Guid connectionId, Guid connectionFlowId, VpnState state, bool isReconnecting, TimeSpan vpnConnectionDuration, string? vpnProviderVersion = null)
    {
        ServerDescription = serverDescription;
        ConnectionId = connectionId;
        ConnectionFlowId = connectionFlowId;
        IsReconnecting = isReconnecting;
        State = state;
        VpnConnectionDuration = vpnConnectionDuration;
        VPNProviderVersion = vpnProviderVersion;
    }

    public ServerDescription ServerDescription { get; }

    public Guid ConnectionId { get; }

    public Guid ConnectionFlowId { get; }

    public VpnState State { get; }

    public bool IsReconnecting { get; }

    public TimeSpan VpnConnectionDuration { get; }

    public string? VPNProviderVersion { get; }
}
