/*
 * Gives connection notifications one shared set of read-only values: the request, the VPN state,
 * the reconnect flag, the connection duration and an optional provider version.
 */
using System;
using BrareVan.LorbeRel.Connection.Contracts.Requests;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Connection.Contracts.Notifications;

/// <summary>
/// Base class for arguments in message bus events with VPN args.
/// </summary>
public abstract class ConnectionNotification
{
    /// <summary>
    /// Every value is set once here and exposed only through getter-only properties; the provider
    /// version is null when the caller leaves it out.
    /// </summary>
    protected ConnectionNotification(
        ConnectionRequest connection,
        VpnState state,
        bool isReconnecting,
        TimeSpan vpnConnectionDuration,
        string? vpnProviderVersion = null)
    {
        Connection = connection;
        IsReconnecting = isReconnecting;
        State = state;
        VpnConnectionDuration = vpnConnectionDuration;
        VPNProviderVersion = vpnProviderVersion;
    }

    public ConnectionRequest Connection { get; }
    public VpnState State { get; }
    public bool IsReconnecting { get; }
    public TimeSpan VpnConnectionDuration { get; }
    public string? VPNProviderVersion { get; }
}
