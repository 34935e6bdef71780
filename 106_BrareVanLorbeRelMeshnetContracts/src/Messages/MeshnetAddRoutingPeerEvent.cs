/*
 * A value-type record message that carries one peer IP address for adding a routing peer.
 */
using System.Net;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Messages;

public record struct MeshnetAddRoutingPeerEvent(IPAddress IPAddress);
