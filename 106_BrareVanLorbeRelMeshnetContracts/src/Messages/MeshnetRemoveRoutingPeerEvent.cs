/*
 * A value-type record message that carries one peer IP address for removing a routing peer.
 */
using System.Net;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Messages;

public record struct MeshnetRemoveRoutingPeerEvent(IPAddress IPAddress);
