/*
 * Notification of a VPN state change, built from a connection request, state, reconnect flag,
 * duration and provider version.
 */
using System;
using LorbeRel.Core.Models.Vpn;
using BrareVan.LorbeRel.Connection.Contracts.Requests;

namespace BrareVan.LorbeRel.Connection.Contracts.Notifications;

public class ConnectionStateChanged : ConnectionNotification
{
    /// <summary>
    /// State comes before the connection here, but the base receives the connection first.
    /// </summary>
    public ConnectionStateChanged(VpnState state, bool isReconnecting, ConnectionRequest connection,
        TimeSpan vpnConnectionDuration, string vpnProviderVersion)
        : base(connection, state, isReconnecting, vpnConnectionDuration, vpnProviderVersion)
    {
    }
}
