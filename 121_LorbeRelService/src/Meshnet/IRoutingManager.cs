/*
 * Starts and stops routing, and adds or removes routing peers together with a local network access
 * list.
 */
using System.Net;

namespace LorbeRel.Service.Meshnet;

public interface IRoutingManager
{
    void Start();
    void Stop();
    void AddClients(IPAddress[] routingPeers, IPAddress[] localNetworkAccessList);
    void RemoveClients(IPAddress[] routingPeers, IPAddress[] localNetworkAccessList);
}
