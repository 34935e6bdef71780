/*
 * Holds one IPv4 route: its destination, mask and next hop, plus interface index, type, protocol,
 * age and metric. TargetsEquals and DestinationEquals compare only the addressing part and ignore
 * the numeric fields. TargetToString prints just that part, while ToString prints every field.
 */
using System.Net;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;

namespace BrareVan.LorbeRel.NetworkConfiguration.RouteTable;

public struct Ip4RouteEntry
{
    public IPAddress DestinationIp { get; set; }
    public IPAddress SubnetMask { get; set; }
    public IPAddress GatewayIp { get; set; }
    public int InterfaceIndex { get; set; }
    public int ForwardType { get; set; }
    public int ForwardProtocol { get; set; }
    public int ForwardAge { get; set; }
    public int Metric { get; set; }

    /// <summary>
    /// Two routes that differ only in metric, interface or age still count as equal here.
    /// </summary>
    public bool TargetsEquals(Ip4RouteEntry route2)
        => Equals(SubnetMask, route2.SubnetMask) &&
            Equals(DestinationIp, route2.DestinationIp) &&
            Equals(GatewayIp, route2.GatewayIp);

    public bool DestinationEquals(IPNetwork route1Destination)
    {
        // The prefix length becomes a mask before comparing, so a /24 network must meet a
        // SubnetMask of exactly 255.255.255.0. A prefix above 32 makes the conversion throw.
        var cidrAsSubnetMask = ((byte)route1Destination.PrefixLength).Ipv4CidrPrefixToSubnetMask();
        if (cidrAsSubnetMask == null) return false;

        return cidrAsSubnetMask.Equals(SubnetMask) &&
            Equals(route1Destination.BaseAddress, DestinationIp);
    }

    public string TargetToString()
        => $" Dest IP: {DestinationIp} "
            + $" Subnet Mask: {SubnetMask} "
            + $" Next Hop: {GatewayIp}";

    public override string ToString()
        => $" Dest IP: {DestinationIp} "
            + $" Subnet Mask: {SubnetMask} "
            + $" Next Hop: {GatewayIp} "
            + $" If Index: {InterfaceIndex} "
            + $" Type: {ForwardType} "
            + $" Proto: {ForwardProtocol} "
            + $" Age: {ForwardAge} "
            + $" Metric1: {Metric} ";
}
