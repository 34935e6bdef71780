/*
 * Contract for adding and removing routes on one adapter, given destination, address, prefix
 * length and metric.
 */
using System.Net;

namespace BrareVan.Liberation.OS.Routing;

public interface IRoutingAdapterManager
{
    void AddRoute(IPAddress destinationIpAddress, IPAddress ipv4Address, int netMaskBits, uint forwardMetric);
    void RemoveRoute(IPAddress destinationIpAddress, IPAddress ipv4Address, int netMaskBits, uint forwardMetric);
}
