using System;

namespace BrareVan.LorbeRel.Connection.Contracts.Deprecated;

/// <summary>
/// Base class for arguments in message bus events with VPN args.
/// </summary>
/// <remarks>
/// Required for 7.12 and earlier compatibility.
/// </remarks>
[Obsolete("7.12 and earlier.")]
public abstract class AbstractVpnArgsProxy
{
    /// <summary>
    /// Same layout as ConnectionNotification but with proxy types, so earlier client versions still
    /// get the shape they expect. All values are fixed here.
    /// </summary>
    protected AbstractVpnArgsProxy(
        VpnConnectionProxy connection,
        VpnStateProxy state,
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

    public VpnConnectionProxy Connection { get; }
    public VpnStateProxy State { get; }
    public bool IsReconnecting { get; }
    public TimeSpan VpnConnectionDuration { get; }
    public string? VPNProviderVersion { get; }
}
