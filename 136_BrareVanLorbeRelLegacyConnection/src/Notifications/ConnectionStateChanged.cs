/*
 * Reports a new connection state together with the moment it happened; unlike the base, the
 * provider version here has no default and must be passed, and the caller supplies the
 * reconnecting flag.
 */
#region

using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using LorbeRel.Core.Models.Vpn;
using System;

#endregion

#nullable enable
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;

public class ConnectionStateChanged
(
    VpnState state,
    bool isReconnecting,
    ConnectionRequest connection,
    TimeSpan vpnConnectionDuration,
    DateTimeOffset timestamp,
    string vpnProviderVersion
) : ConnectionNotification(connection, state, isReconnecting, vpnConnectionDuration, vpnProviderVersion)
{
    public DateTimeOffset Timestamp { get; } = timestamp;
}
