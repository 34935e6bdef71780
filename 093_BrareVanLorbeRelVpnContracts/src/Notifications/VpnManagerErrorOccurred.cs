/*
 * Status-change notification for a VPN manager error: it adds the error type, messages, VPN type,
 * log and leak-fix flag to the server, state, duration and IDs handed to the base. The optional
 * strings InnerError and LastError default to empty, while Log and the provider version default to
 * null. LeakFixInProgress and Log stay settable after construction.
 */
using System;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Contracts.Notifications;

public sealed class VpnManagerErrorOccurred : AbstractVpnConnectionStatusChanged
{
    public VpnManagerErrorOccurred(
        VpnErrorType error,
        string errorMessage,
        string vpnType,
        ServerDescription server,
        VpnState state,
        TimeSpan vpnConnectionDuration,
        Guid connectionId,
        Guid connectionFlowId,
        bool wasConnectionEstablished,
        string? vpnProviderVersion = null,
        string innerError = "",
        string? log = null,
        bool leakFixInProgress = false,
        string lastError = "") :
        base(server, state, vpnConnectionDuration, connectionId, connectionFlowId, vpnProviderVersion)
    {
        Error = error;
        ErrorMessage = errorMessage;
        VpnType = vpnType;
        InnerError = innerError;
        Log = log;
        LeakFixInProgress = leakFixInProgress;
        LastError = lastError;
        // wasConnectionEstablished is required, unlike the trailing optional details, so every
        // caller must say whether a connection had been established.
        WasConnectionEstablished = wasConnectionEstablished;
    }

    public VpnErrorType Error { get; }

    public string ErrorMessage { get; }

    public string InnerError { get; }

    public bool LeakFixInProgress { get; set; }

    public string? Log { get; set; }

    public string VpnType { get; }

    public string LastError { get; }

    public bool WasConnectionEstablished { get; }
}
