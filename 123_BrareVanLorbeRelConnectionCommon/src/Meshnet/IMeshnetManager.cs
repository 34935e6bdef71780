/*
 * Same members as IMeshnetConnectionManager. Enable, Disable and Setup report only Success or
 * Error, and Disable defaults isExitNodeConnected to false, so callers may omit it.
 */
using BrareVan.LorbeRel.Connection.Common.Meshnet.Enums;

namespace BrareVan.LorbeRel.Connection.Common.Meshnet;

public interface IMeshnetManager
{
    public Task<MeshnetReturnStatus> Enable(string privateKey, bool needToDelayStartup);

    public Task<MeshnetReturnStatus> Disable(bool isExitNodeConnected = false);

    public Task<MeshnetReturnStatus> Setup(string? settings, string peerIpAddress, Dictionary<string, string> dnsHost, bool isConnectedToVpn);

    public Task<MeshnetState> GetMeshnetState();

    event EventHandler<MeshnetErrorOccurredEventArgs>? ErrorOccurred;
    event EventHandler<MeshnetPeerStatusArgs>? PeerStatusChanged;
}
