/*
 * Gives the rest of the app meshnet controls by passing every call and every event subscription to
 * one injected IMeshnetManager, with no state of its own. Key generation, enabling, setup,
 * disabling and state queries each map to the inner method of the same shape, so the inner manager
 * alone decides their behaviour.
 */
using Liberation.Vpn.Meshnet;
using Liberation.Vpn.Meshnet.Enums;
using Liberation.Vpn.Meshnet.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MeshnetManagers = Liberation.Vpn.Meshnet;

namespace Liberation.Vpn.Meshnet
{
    public class MeshnetConnectionManager : MeshnetManagers.IMeshnetConnectionManager
    {
        private readonly MeshnetManagers.IMeshnetManager _meshnetManager;

        public MeshnetConnectionManager(MeshnetManagers.IMeshnetManager meshnetManager)
        {
            _meshnetManager = meshnetManager;
        }

        public async Task<MeshnetKeyPair> GenerateKeys()
        {
            return await _meshnetManager.GenerateKey();
        }

        public async Task<MeshnetReturnStatus> Enable(string privateKey)
        {
            return await _meshnetManager.Enable(privateKey);
        }

        /// <summary>
        /// Returns the inner task instead of awaiting it. An exception thrown synchronously by the
        /// inner Disable or Setup therefore reaches the caller at the call itself. In GenerateKeys,
        /// Enable and GetMeshnetState, such an exception is stored in the returned task instead.
        /// </summary>
        public Task<MeshnetReturnStatus> Disable(bool isExitNodeConnected = false)
        {
            return _meshnetManager.Disable(isExitNodeConnected);
        }

        public Task<MeshnetReturnStatus> Setup(string settings, string peerIpAddress, Dictionary<string, string> meshnetDnsHosts, bool isConnectedToVpn)
        {
            return _meshnetManager.Setup(settings, peerIpAddress, meshnetDnsHosts, isConnectedToVpn);
        }

        /// <summary>
        /// The custom accessors attach handlers straight to the inner manager's events, so handlers
        /// see the sender and arguments the inner manager raises, not this object.
        /// </summary>
        public event EventHandler<MeshnetErrorOccurredEventArgs> ErrorOccurred
        {
            add { _meshnetManager.ErrorOccurred += value;}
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
}
