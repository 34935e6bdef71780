namespace BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;

using BrareVan.Communication.InProcess;

/// <summary>
/// Represents a message when status of another routing peer is changed.
/// </summary>
internal record MeshnetRoutingPeerStatusChanged : IBaseEvent;
