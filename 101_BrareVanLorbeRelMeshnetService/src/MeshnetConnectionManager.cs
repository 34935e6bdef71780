/*
 * Passes each call and both events straight to the injected IMeshnetManager, with arguments and
 * results unchanged. Enable and GetMeshnetState await the inner task. Disable and Setup hand the
 * inner task back as it is. The class keeps no state of its own beyond that one reference.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

namespace BrareVan.LorbeRel.Meshnet.Service;

public class MeshnetConnectionManager : IMeshnetConnectionManager
{
    private readonly IMeshnetManager _meshnetManager;

    public MeshnetConnectionManager(IMeshnetManager meshnetManager)
    {
        _meshnetManager = meshnetManager;
    }

    public async Task<MeshnetReturnStatus> Enable(string privateKey, bool needToDelayStartup)
    {
        return await _meshnetManager.Enable(privateKey, needToDelayStartup);
    }

    /// <summary>
    /// The default of false is passed on as is, so callers that leave it out get the same call as
    /// an explicit false.
    /// </summary>
    public Task<MeshnetReturnStatus> Disable(bool isExitNodeConnected = false)
    {
        return _meshnetManager.Disable(isExitNodeConnected);
    }

    public Task<MeshnetReturnStatus> Setup(string settings, string peerIpAddress,
        Dictionary<string, string> meshnetDnsHosts, bool isConnectedToVpn)
    {
        return _meshnetManager.Setup(settings, peerIpAddress, meshnetDnsHosts, isConnectedToVpn);
    }

    /// <summary>
    /// Handlers are added to and removed from the inner manager's event directly, so this class
    /// holds no handler list of its own.
    /// </summary>
    public event EventHandler<MeshnetErrorOccurredEventArgs> ErrorOccurred
    {
        add { _meshnetManager.ErrorOccurred += value; }
        remove { _meshnetManager.ErrorOccurred -= value; }
    }

    public event EventHandler<MeshnetPeerStatusArgs> PeerStatusChanged
    {
        add { _meshnetManager.PeerStatusChanged += value; }
        remove { _meshnetManager.PeerStatusChanged -= value; }
    }

    public async Task<MeshnetState> GetMeshnetState()
    {
        return await _meshnetManager.GetMeshnetState();
    }
}
