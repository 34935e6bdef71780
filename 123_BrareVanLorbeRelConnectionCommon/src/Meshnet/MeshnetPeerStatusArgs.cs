/*
 * Immutable record that pairs a peer's hostname with its VpnState.
 */
using BrareVan.LorbeRel.Connection.Common.VPN;

namespace BrareVan.LorbeRel.Connection.Common.Meshnet;

public record MeshnetPeerStatusArgs(VpnState PeerState, string Hostname);
