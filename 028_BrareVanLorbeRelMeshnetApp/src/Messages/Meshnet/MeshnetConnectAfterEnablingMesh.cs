namespace BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;

using BrareVan.Communication.InProcess;

// An event to connect to a server after enabling Meshnet
internal sealed class MeshnetConnectAfterEnablingMesh : IBaseEvent
{
}
