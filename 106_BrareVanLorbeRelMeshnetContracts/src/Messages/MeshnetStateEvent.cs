/*
 * A record message that wraps one MeshnetState value, so a state change can be published as an
 * event.
 */
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Messages;

public record MeshnetStateEvent(MeshnetState State);
