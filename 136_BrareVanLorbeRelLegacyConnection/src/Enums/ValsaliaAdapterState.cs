using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;

/// <summary>
/// Indicates the current state of the ValsaLia adapter.
/// </summary>
[Flags]
public enum ValsaliaAdapterState
{
    None = 0,
    VpnReady = 1 << 0,
    MeshnetReady = 1 << 1,
    /// <summary>
    /// Equals VpnReady | MeshnetReady (1 | 2 = 3), so HasFlag checks on either flag also match this
    /// value.
    /// </summary>
    MeshnetReadyIncorrectKey = 3,
    Connected,
    Connecting,
    HasRoutes,
    Meshnet,
    MeshnetMismatch,
    NotReady,
    VPN,
    Configured,
    Disabled,
    NotFound,
    Obsolete,
    Ready,
    Vpn,
    Down,
    OldMeshnet,
}
