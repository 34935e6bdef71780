using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using LorbeRel.Core.Meshnet;

namespace LorbeRel.ServiceProxy.Meshnet;

public interface IMeshnetEventsCallbackGrpc
{
    Task OnClientConnectedGrpc(string ipClient);
    Task OnClientDisconnectedGrpc(string ipClient);
    Task PeerStatusChangedGrpc(MeshnetPeerStatusChanged peerStatus);
    Task MeshnetStatusChangedGrpc(MeshnetState state);
    Task MeshnetSensReconnectGrpc(MeshnetSensReconnectEvent sensEvent);
}
