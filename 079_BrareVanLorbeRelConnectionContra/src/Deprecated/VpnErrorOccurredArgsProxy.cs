/*
 * Carries a VPN error, with an optional inner error text, alongside the connection, state,
 * duration and provider version held by the base arguments class.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Contracts.Deprecated;

/// <summary>
/// Arguments in a VPN error MessageBus event.
/// </summary>
/// <remarks>
/// Required for 7.12 and earlier compatibility.
/// </remarks>
[Obsolete("7.12 and earlier.")]
public class VpnErrorOccurredArgsProxy : AbstractVpnArgsProxy
{
    /// <summary>
    /// The base constructor is always passed false for reconnecting, so error arguments never
    /// report a reconnect; innerError defaults to an empty string, not null.
    /// </summary>
    public VpnErrorOccurredArgsProxy(
        VpnErrorProxy error,
        VpnConnectionProxy connection,
        VpnStateProxy state,
        TimeSpan vpnConnectionDuration,
        string? vpnProviderVersion = null,
        string innerError = "")
        : base(connection, state, false, vpnConnectionDuration, vpnProviderVersion)
    {
        Error = error;
        InnerError = innerError;
    }

    public VpnErrorProxy Error { get; private set; }
    public bool LeakFixInProgress { get; set; }
    public string? Log { get; set; }
    public string InnerError { get; set; }
}
