using System;

namespace BrareVan.LorbeRel.Connection.Contracts.Deprecated;

/// <summary>
/// Representation of the VPN connection state.
/// </summary>
/// <remarks>
/// Required for 7.12 and earlier compatibility,
/// see WVPN-9618 for history and details.
/// </remarks>
[Obsolete("7.12 and earlier. See WVPN-9618.")]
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
