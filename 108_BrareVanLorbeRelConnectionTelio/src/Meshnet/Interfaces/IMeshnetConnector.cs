/*
 * Contract for the meshnet lifecycle: generate a key pair, enable meshnet with a private key, set
 * it up from a configuration string, peer address, DNS host map and VPN flag, disable it, query
 * its state, and raise peer status changes.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;

public interface IMeshnetConnector
{
    Task<MeshnetKeyPair> GenerateKeys();

    Task EnableMeshnet(string privateKey,  bool needToDelayStartup);

    Task DisableMeshnet(bool isExitNodeConnected = false);

    Task MeshnetSetup(
        string meshnetConfiguration,
        string peerIpAddress,
        Dictionary<string, string> dnsHost,
        bool isConnectedToVpn);

    Task<MeshnetState> GetMeshnetState();
    event EventHandler<MeshnetPeerStatusArgs> PeerStateChanged;
}
