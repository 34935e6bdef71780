/*
 * Record pairing a peer's VPN state with its hostname, compared by value.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;

public record MeshnetPeerStatusArgs(
    VpnState PeerState,
    string Hostname);
