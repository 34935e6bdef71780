/*
 * Describes a failed connection attempt: it reuses the shared connection notification data, always
 * passing false for reconnecting, and adds the error plus fields that can still be filled in after
 * construction.
 */
#region

using BrareVan.LorbeRel.LegacyConnection.Contracts.Models;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using LorbeRel.Core.Models.Vpn;
using System;

#endregion

#nullable enable
namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;

public class ConnectionErrorOccurred
(
    VpnError error,
    ConnectionRequest connection,
    VpnState state,
    TimeSpan vpnConnectionDuration,
    string? vpnProviderVersion = null,
    string innerError = "",
    string lastError = ""
) : ConnectionNotification(connection, state, false, vpnConnectionDuration, vpnProviderVersion)
{
    public VpnError Error { get; } = error;

    public bool LeakFixInProgress { get; set; }

    /// <summary>
    /// Starts empty rather than null, as InnerError and LastError also do when they are not
    /// supplied.
    /// </summary>
    public string Log { get; set; } = string.Empty;

    public string InnerError { get; set; } = innerError;

    public string LastError { get; set; } = lastError;
}
