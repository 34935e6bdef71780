/*
 * Read-only status snapshot, set once through the constructor: the connection request if any, its
 * VPN state, a reconnecting flag and the connection duration.
 */
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using LorbeRel.Core.Models.Vpn;
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;
public class ConnectionStatusResponse
{
    /// <summary>
    /// Nullable; the constructor stores whatever it is given, including null.
    /// </summary>
    public ConnectionRequest? Connection { get; }
    public VpnState State { get; }
    public bool IsReconnecting { get; }

    public TimeSpan VpnConnectionDuration { get; }

    public ConnectionStatusResponse(ConnectionRequest? connection, VpnState state, bool isReconnecting, TimeSpan vpnConnectionDuration)
    {
        Connection = connection;
        IsReconnecting = isReconnecting;
        State = state;
        VpnConnectionDuration = vpnConnectionDuration;
    }
}
