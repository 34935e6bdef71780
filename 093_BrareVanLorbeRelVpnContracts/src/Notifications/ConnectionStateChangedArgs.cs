/*
 * Connection event arguments for a state change, adding a timestamp to the shared base data.
 * Unlike the error variant, the caller sets the reconnecting flag and must pass the provider
 * version, which may still be null.
 */
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using System;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public class ConnectionStateChangedArgs : ConnectionEventArgs
{
    public ConnectionStateChangedArgs(ServerDescription serverDescription, Guid connectionId, Guid connectionFlowId, VpnState state, bool isReconnecting, TimeSpan vpnConnectionDuration, DateTimeOffset timestamp, string? vpnProviderVersion)
        : base(serverDescription, connectionId, connectionFlowId, state, isReconnecting, vpnConnectionDuration, vpnProviderVersion)
    {
        Timestamp = timestamp;
    }

    public DateTimeOffset Timestamp { get; }
}
