using System;

namespace BrareVan.LorbeRel.Connection.Contracts.Deprecated;

/// <summary>
/// Representation of the VPN connection state.
/// </summary>
/// <remarks>
/// Required for 7.12 and earlier compatibility.
/// </remarks>
[Obsolete("7.12 and earlier.")]
public enum VpnStateProxy
{
    /// <summary>
    /// Disconnected is 0, so an unset value reads as disconnected.
    /// </summary>
    Disconnected,
    Connected,
    Connecting,
    Disconnecting
}
