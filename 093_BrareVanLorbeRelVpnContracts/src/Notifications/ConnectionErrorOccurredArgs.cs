/*
 * Connection event arguments for a failure. They add the VpnError and inner and last error text,
 * both empty by default, plus a settable log and leak-fix flag. The reconnecting flag is always
 * passed to the base as false.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using System;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public class ConnectionErrorOccurredArgs : ConnectionEventArgs
{
    public ConnectionErrorOccurredArgs(
        VpnError error,
        ServerDescription serverDescription,
        Guid connectionId,
        Guid connectionFlowId,
        VpnState state,
        TimeSpan vpnConnectionDuration,
        string? vpnProviderVersion = null,
        string innerError = "",
        string lastError = "")
        : base(serverDescription, connectionId, connectionFlowId, state, isReconnecting: false, vpnConnectionDuration, vpnProviderVersion)
    {
        Error = error;
        InnerError = innerError;
        LastError = lastError;
    }

    public VpnError Error { get; }

    /// <summary>
    /// Log starts empty and, like LeakFixInProgress, can be set after construction.
    /// </summary>
    public string Log { get; set; } = string.Empty;

    public Boolean LeakFixInProgress { get; set; }

    public string InnerError { get; set; }

    public string LastError { get; set; }
}
