/*
 * Record struct event implementing IBaseEvent wraps one MeshnetPeerStatusChanged value as
 * PeerState.
 */
using LorbeRel.Core.Meshnet;

namespace BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;

using BrareVan.Communication.InProcess;

internal record struct MeshnetPeerStatusChangedEvent(MeshnetPeerStatusChanged PeerState) : IBaseEvent;
