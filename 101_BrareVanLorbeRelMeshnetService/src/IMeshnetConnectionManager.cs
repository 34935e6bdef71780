/*
 * Contract for enabling meshnet with a private key and an optional startup delay, configuring it
 * from settings, a peer address, DNS hosts and VPN status, disabling it, and reading its state.
 * Errors and peer status changes are reported through events.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

namespace BrareVan.LorbeRel.Meshnet.Service;

public interface IMeshnetConnectionManager
{
    Task<MeshnetReturnStatus> Enable(string privateKey, bool needToDelayStartup);

    Task<MeshnetReturnStatus> Disable(bool isExitNodeConnected = false);

    Task<MeshnetReturnStatus> Setup(string settings, string peerIpAddress, Dictionary<string, string> meshnetDnsHosts, bool isConnectedToVpn);

    Task<MeshnetState> GetMeshnetState();

    event EventHandler<MeshnetErrorOccurredEventArgs>? ErrorOccurred;

    event EventHandler<MeshnetPeerStatusArgs>? PeerStatusChanged;
}
