/*
 * Thin facade over an injected IMeshnetManager. Every operation and both events are forwarded to
 * that manager, and this class keeps no state of its own. Callers use it in place of the inner
 * manager, and it passes arguments and results through unchanged.
 */
using BrareVan.LorbeRel.Connection.Common.Meshnet.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Common.Meshnet;

public class MeshnetConnectionManager : IMeshnetConnectionManager
{
    private readonly IMeshnetManager _meshnetManager;

    public MeshnetConnectionManager(IMeshnetManager meshnetManager)
    {
        _meshnetManager = meshnetManager;
    }

    /// <summary>
    /// Enable and GetMeshnetState await the inner call, while Disable and Setup return the inner
    /// task directly. Either way the caller sees the inner manager's result or exception.
    /// </summary>
    public async Task<MeshnetReturnStatus> Enable(string privateKey, bool needToDelayStartup)
    {
        return await _meshnetManager.Enable(privateKey, needToDelayStartup);
    }

    public Task<MeshnetReturnStatus> Disable(bool isExitNodeConnected = false)
    {
        return _meshnetManager.Disable(isExitNodeConnected);
    }

    public Task<MeshnetReturnStatus> Setup(string settings, string peerIpAddress, Dictionary<string, string> meshnetDnsHosts, bool isConnectedToVpn)
    {
        return _meshnetManager.Setup(settings, peerIpAddress, meshnetDnsHosts, isConnectedToVpn);
    }

    /// <summary>
    /// The add and remove accessors store nothing locally. Subscribing here attaches the handler
    /// straight to the inner manager's event, and removing it here detaches that same delegate
    /// there.
    /// </summary>
    public event
        System.EventHandler<MeshnetErrorOccurredEventArgs> ErrorOccurred
    {
        add
        {
            _meshnetManager.ErrorOccurred += value;
        }
        remove
        {
            _meshnetManager.ErrorOccurred -= value;
        }
    }

    /// <summary>
    /// Forwarded the same way as ErrorOccurred: handlers live only on the inner manager.
    /// </summary>
    public event System.EventHandler<MeshnetPeerStatusArgs> PeerStatusChanged {
        add
        {
            _meshnetManager.PeerStatusChanged += value;
        }
        remove
        {
            _meshnetManager.PeerStatusChanged -= value;
        }
    }

    public async Task<MeshnetState> GetMeshnetState()
    {
       return await _meshnetManager.GetMeshnetState();
    }
}
