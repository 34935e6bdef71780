/*
 * Starts NAT asynchronously, stops it, adds clients with local network access lists, and holds
 * assignable connect and disconnect callbacks.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace LorbeRel.Service.Meshnet;

public interface IDraviRelRoutingManager
{
    Action<IPAddress> ClientConnected { get; set; }
    Action<IPAddress> ClientDisconnected { get; set; }
    Task StartNat();
    void AddClients(IPAddress[] clientsIPAddresses, IPAddress[] localNetworkAccessList);
    void StopNat();
}
