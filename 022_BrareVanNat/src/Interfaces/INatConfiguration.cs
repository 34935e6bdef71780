/*
 * Exposes the route mapping and the client address list, starts and stops, chooses the target
 * device, and reads or sets rights per client address.
 */
using System.Net;
using BrareVan.Nat.Entities;
using BrareVan.Nat.Mapping;

namespace BrareVan.Nat.Interfaces
{
    public interface INatConfiguration
    {
        RouteMapping Routing { get; }
        IPAddress[] Clients { get; set; }

        void Stop();

        void Start();

        void SetTargetDevice(TargetDevice activeInterface);

        void SetClientsRights(IPAddress clientIp, ClientRights clientRights);

        ClientRights GetClientRights(IPAddress address);
    }
}
