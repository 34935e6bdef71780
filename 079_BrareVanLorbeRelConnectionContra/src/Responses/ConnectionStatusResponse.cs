using BrareVan.LorbeRel.Connection.Contracts.Requests;
using LorbeRel.Core.Models.Vpn;
using System;

#nullable enable
namespace BrareVan.LorbeRel.Connection.Contracts.Responses;

/// <summary>
/// Immutable view of the current connection state, set once in the constructor.
/// </summary>
public class ConnectionStatusResponse
{
    /// <summary>
    /// Null when there is no connection request to report.
    /// </summary>
    public ConnectionRequest? Connection { get; }

    public VpnState State { get; }

    public bool IsReconnecting { get; }

    public TimeSpan VpnConnectionDuration { get; }

    public ConnectionStatusResponse(
        ConnectionRequest? connection,
        VpnState state,
        bool isReconnecting,
        TimeSpan vpnConnectionDuration)
    {
        Connection = connection;
        IsReconnecting = isReconnecting;
        State = state;
        VpnConnectionDuration = vpnConnectionDuration;
    }
}
