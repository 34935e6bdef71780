/*
 * Contract for starting and stopping NAT and adding client addresses with a local network access
 * list, plus callbacks for client connect and disconnect.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.Service;

public interface IDraviRelRoutingManager
{
    Action<IPAddress>? ClientConnected { get; set; }
    Action<IPAddress>? ClientDisconnected { get; set; }
    Task StartNat();
    void AddClients(IPAddress[] clientsIPAddresses, IPAddress[] localNetworkAccessList);
    void StopNat();
}
