/*
 * Carries a VPN connection failure as a notification: the error, an optional provider version and
 * diagnostic strings, with the connection snapshot handed to the base class and a fixed false as
 * its third argument.
 */
using BrareVan.LorbeRel.Connection.Contracts.Models;
using BrareVan.LorbeRel.Connection.Contracts.Requests;
using LorbeRel.Core.Models.Vpn;
using System;

#nullable enable
namespace BrareVan.LorbeRel.Connection.Contracts.Notifications;

public class ConnectionErrorOccurred : ConnectionNotification
{
    /// <summary>
    /// Set only by the constructor, while the diagnostic strings below stay settable afterwards.
    /// </summary>
    public VpnError Error { get; }
    public bool LeakFixInProgress { get; set; }
    public string Log { get; set; } = string.Empty;
    /// <summary>
    /// Never null after construction, because the constructor parameters default to empty strings.
    /// </summary>
    public string InnerError { get; set; }
    public string LastError { get; set; }
    public ConnectionErrorOccurred(
        VpnError error,
        ConnectionRequest connection,
        VpnState state,
        TimeSpan vpnConnectionDuration,
        string? vpnProviderVersion = null,
        string innerError = "",
        string lastError = "")
        : base(connection, state, false, vpnConnectionDuration, vpnProviderVersion)
    {
        Error = error;
        InnerError = innerError;
        LastError = lastError;
    }
}
