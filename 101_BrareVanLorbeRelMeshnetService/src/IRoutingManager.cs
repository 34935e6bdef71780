/*
 * Contract for starting and stopping routing and for adding routing peers.
 */
using System.Net;

namespace BrareVan.LorbeRel.Meshnet.Service;

public interface IRoutingManager
{
    void Start();
    void Stop();
    void AddClients(IPAddress[] routingPeers, IPAddress[] localNetworkAccessList);
}
