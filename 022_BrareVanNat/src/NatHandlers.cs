/*
 * Per-protocol decisions that the packet handlers use to route a packet. For the forward layer it
 * skips non-clients, reuses an existing forward mapping or creates a back mapping through the
 * gateway; for the network layer it looks up a back mapping, and when none exists the packet
 * belongs to the local machine. Both refresh the local port's timestamp when no mapping applies.
 */
using System;
using BrareVan.Nat.Entities;
using BrareVan.Nat.Mapping;
using BrareVan.Nat.Utilities;

namespace BrareVan.Nat
{
    public static class NatHandlers
    {
        public static (Port? natPort, Port? occupiedGatewayPortValue, bool packetDropped) ForwardPacketPerProtocolHandler(
            IpPortPair ipPortPair,
            PerProtocolMap protocolMap,
            IpV4[] clients,
            DateTime timeStamp,
            IpV4 gateway,
            RoutingOptions routingOptions)
        {
            // Any source counts as a client when ShouldAcceptAllClients is set; otherwise the
            // local IP must be in the client list.
            var isClient = routingOptions.ShouldAcceptAllClients || PacketUtilities.ContainsArray(clients, ipPortPair.Local.Ip);

            var shouldPrintLogs = routingOptions.DoLogPacket(TargetInterface.Forward, ipPortPair);
            if (shouldPrintLogs)
            {
                routingOptions.Log(() => $"Forward layer packet: {ipPortPair}.", MelranexLogLevel.Debug);
                routingOptions.Log($"Before Forward handling: {protocolMap.LoggingTextOfPort(ipPortPair.Local.Port)}", MelranexLogLevel.Debug);
            }
            
            if (!isClient)
            {
                if (shouldPrintLogs)
                {
                    routingOptions.Log(() => $"Packet {ipPortPair} SKIPPED (not a client).", MelranexLogLevel.Debug);
                }
                // The port's timestamp is refreshed even for skipped packets, and the tuple
                // reports the packet as dropped with no ports.
                protocolMap.UpdatedPort(ipPortPair.Local.Port, timeStamp);
                return (null, null, true);
            }

            var alreadyMappedPort = protocolMap.GetForwardPort(ipPortPair);
            if (shouldPrintLogs)
            {
                routingOptions.Log(() => $"Forward packet {ipPortPair} has given forwarding mapping: {alreadyMappedPort}->{ipPortPair.Local}.", MelranexLogLevel.Debug);
            }
            // An existing mapping is returned as natPort, with no new gateway port.
            if (alreadyMappedPort.HasValue) // Forwarding packet, we found this.
            {
                return (alreadyMappedPort, null, false);
            }

            // A local port of 0 is flagged to MapBackIp; the port it returns is reported as the
            // occupied gateway port, with natPort null.
            var isLocalPortZero = ipPortPair.Local.Port.Value == 0;
            return (null, protocolMap.MapBackIp(ipPortPair, timeStamp, gateway, isLocalPortZero), false);
        }

        public static (bool, NatMapItem) LocalNetworkPacketPerProtocolHandler(
            IpPortPair ipPortPair,
            PerProtocolMap protocolMap,
            DateTime now,
            RoutingOptions routingOptions)
        {
            var shouldPrintLogs = routingOptions.DoLogPacket(TargetInterface.NetworkToLocalMachine, ipPortPair);
            if (shouldPrintLogs)
            {
                routingOptions.Log(() => $"Network layer packet: {ipPortPair}.", MelranexLogLevel.Debug);
                var ports = protocolMap.LoggingTextOfPort(ipPortPair.Local.Port);
                routingOptions.Log(() => $"Before Forward handling: {ports}.", MelranexLogLevel.Debug);
            }
            
            // A found back mapping means the packet answers a client's connection; the item names
            // that client.
            var backNatMapItem = protocolMap.FindBackIp(ipPortPair);
            if (backNatMapItem == null) // No back mapping found. Pass forward to listener.
            {
                if (shouldPrintLogs)
                {
                    routingOptions.Log(() => $"Back mapping not found for port. Sending to local machine: {ipPortPair}.", MelranexLogLevel.Debug);
                }
                // Without a mapping the port's timestamp is refreshed and false tells the caller
                // to deliver the packet to the local machine.
                protocolMap.UpdatedPort(ipPortPair.Local.Port, now);
                return (false, null);
            }

            if (shouldPrintLogs)
            {
                routingOptions.Log(() => $"{ipPortPair} mapped to client: {backNatMapItem.Client}.", MelranexLogLevel.Debug);
            }
            return (true, backNatMapItem);
        }
    }
}
