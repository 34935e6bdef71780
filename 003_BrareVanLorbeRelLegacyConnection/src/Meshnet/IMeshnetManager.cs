/*
 * Contract for asynchronous meshnet control: enable, disable and setup calls each report a
 * MeshnetReturnStatus, a query returns the current MeshnetState, and errors and peer status
 * changes arrive through two events.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

namespace BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;

public interface IMeshnetManager
{
    public Task<MeshnetReturnStatus> Enable(string privateKey, bool needToDelayStartup);

    /// <summary>
    /// Callers that omit the argument pass false.
    /// </summary>
    public Task<MeshnetReturnStatus> Disable(bool isExitNodeConnected = false);

    public Task<MeshnetReturnStatus> Setup(string settings, string peerIpAddress, Dictionary<string, string> dnsHost, bool isConnectedToVpn);

    public Task<MeshnetState> GetMeshnetState();

    event EventHandler<MeshnetErrorOccurredEventArgs> ErrorOccurred;

    event EventHandler<MeshnetPeerStatusArgs> PeerStatusChanged;
}
