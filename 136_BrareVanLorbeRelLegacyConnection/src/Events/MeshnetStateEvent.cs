/*
 * An in-process event that carries a new meshnet state.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Events;

public record MeshnetStateEvent(MeshnetState State) : IBaseEvent;
