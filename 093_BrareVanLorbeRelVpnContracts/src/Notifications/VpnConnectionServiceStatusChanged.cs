/*
 * Concrete status-changed event that adds a timestamp. Its duration argument is named for the last
 * status and is stored as the base connection duration. Provider version and reconnect flag are
 * optional.
 */
using System;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public sealed class VpnConnectionServiceStatusChanged : AbstractVpnConnectionStatusChanged
{
    public VpnConnectionServiceStatusChanged(
        ServerDescription serverDescription,
        VpnState state,
        TimeSpan lastStatusDuration,
        Guid connectionId,
        Guid connectionFlowID,
        DateTimeOffset timestamp,
        string? vpnProviderVersion = null,
        bool isReconnecting = false)
        : base(serverDescription, state, lastStatusDuration, connectionId, connectionFlowID, vpnProviderVersion, isReconnecting)
    {
        Timestamp = timestamp;
    }

    public DateTimeOffset Timestamp { get; }
}
