/*
 * Holds the connection data shared by the error and state-change notifications; the primary
 * constructor fixes every value, each is exposed read-only, and only the provider version may be
 * null.
 */
#region

using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using LorbeRel.Core.Models.Vpn;
using System;

#endregion

#nullable enable
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;

public abstract class ConnectionNotification
(
    ConnectionRequest connection,
    VpnState state,
    bool isReconnecting,
    TimeSpan vpnConnectionDuration,
    string? vpnProviderVersion = null
)
{
    public ConnectionRequest Connection { get; } = connection;

    public VpnState State { get; } = state;

    public bool IsReconnecting { get; } = isReconnecting;

    public TimeSpan VpnConnectionDuration { get; } = vpnConnectionDuration;

    public string? VPNProviderVersion { get; } = vpnProviderVersion;
}
