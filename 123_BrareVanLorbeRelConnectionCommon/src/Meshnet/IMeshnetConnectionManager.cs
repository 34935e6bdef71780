/*
 * Async contract for enabling, disabling, configuring and querying the mesh network, with events
 * for errors and peer status. Its members match IMeshnetManager except for the name of the Setup
 * dictionary parameter.
 */
using BrareVan.LorbeRel.Connection.Common.Meshnet.Enums;

namespace BrareVan.LorbeRel.Connection.Common.Meshnet;

public interface IMeshnetConnectionManager
{
    public Task<MeshnetReturnStatus> Enable(string privateKey, bool needToDelayStartup);

    public Task<MeshnetReturnStatus> Disable(bool isExitNodeConnected = false);

    public Task<MeshnetReturnStatus> Setup(string? settings, string peerIpAddress, Dictionary<string, string> meshnetDnsHosts, bool isConnectedToVpn);

    public Task<MeshnetState> GetMeshnetState();

    event EventHandler<MeshnetErrorOccurredEventArgs>? ErrorOccurred;
    event EventHandler<MeshnetPeerStatusArgs>? PeerStatusChanged;
}
