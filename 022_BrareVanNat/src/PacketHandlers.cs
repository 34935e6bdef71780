/*
 * Makes the per-packet decisions for the two diverted traffic paths and tracks which clients are
 * active. OnLocalNetworkPacket looks up an existing NAT mapping for a packet arriving from the
 * network and rewrites its destination back to the client. OnForwardPacket filters meshnet
 * traffic, asks NatHandlers for a gateway port, checks local-network rights, and rewrites the
 * source address and port. Each accepted forwarded packet refreshes the client's last-seen time in
 * ClientUsageDateTimes and raises connected events on first sight. CleanupPeers later removes
 * entries under the Gil lock and raises disconnected events. Both handlers return a target
 * interface and a packet state for the listener to act on.
 */
using System.Diagnostics;
using System.Net;
using MelranexDivertSharp;
using BrareVan.Nat.Entities;
using BrareVan.Nat.Interfaces;
using BrareVan.Nat.Mapping;
using BrareVan.Nat.Mapping.Cleanup;
using BrareVan.Nat.Utilities;

namespace BrareVan.Nat;

public class PacketHandlers
{
    private readonly ITimeProvider _timeProvider;
    private readonly RoutingOptions _routingOptions;
    private readonly InternalNatEvents _internalNatEvents;
    private readonly RouteMapping Routing;
    /// <summary>
    /// Holds the last moment each client address was seen in a forwarded packet. An absent key
    /// means the next sighting counts as a new connection.
    /// </summary>
    internal readonly Dictionary<IPAddress, DateTime> ClientUsageDateTimes = new();

    public PacketHandlers(ITimeProvider timeProvider, RoutingOptions routingOptions, RouteMapping routing, InternalNatEvents internalNatEvents)
    {
        _timeProvider = timeProvider;
        _routingOptions = routingOptions;
        Routing = routing;
        _internalNatEvents = internalNatEvents;
    }

    public void UpdateDisconnectedClient()
    {
         // Entries idle for more than 10 seconds are removed. A client last seen 11 seconds ago is
         // reported disconnected; one seen exactly 10 seconds ago stays.
         CleanupPeers(valuePair => (_timeProvider.Now - valuePair.Value).TotalSeconds > 10);
    }
    
    internal unsafe (TargetInterface targetInterface, PacketState packetState) OnLocalNetworkPacket(
        MelranexDivert.WinDivertParseResult parseResult, ProtocolKind protocolKind, PerProtocolMap protocolMap)
    {
        bool packetMapped;
        NatMapItem natTuple;
        (packetMapped, natTuple) = NatHandlers.LocalNetworkPacketPerProtocolHandler(
            parseResult.GenerateNatTuple(), protocolMap, _timeProvider.Now, _routingOptions);

        // Without an existing mapping the packet does not belong to a client, so it is passed to
        // the local machine unchanged.
        if (!packetMapped)
        {
            return (TargetInterface.NetworkToLocalMachine, PacketState.Untouched);
        }

        // The destination port and address are rewritten to the client's real endpoint, and the
        // packet is then sent on through the forward path.
        PacketUtilities.UpdatePort(parseResult, natTuple.Client.Port, false);
        parseResult.IPv4Header->DstAddr = new IPAddress(natTuple.Client.Ip.Address);
        return (TargetInterface.Forward, PacketState.Modified);
    }

    public static bool ShouldHaveLocalAccess(IpPortPair ipPortPair, RouteMapping routeMapping)
    {
        IpV4 sourceIp = ipPortPair.Local.Ip;
        IpV4 destinationIp = ipPortPair.Remote.Ip;
        
        // Rights are checked only for meshnet sources reaching private LAN addresses, and every
        // other pair is allowed. A meshnet client with no rights entry is denied.
        if (!sourceIp.IsMeshnetIp())
        {
            return true;
        }
        
        if (!destinationIp.IsPrivateNetworkIp())
        {
            return true;
        }

        var clientRights = routeMapping.GetClientRights(sourceIp);
        if (clientRights == null)
        {
            return false;
        }
        
        return clientRights.LocalNetworkAccess;
    }

    internal unsafe (TargetInterface targetInterface, PacketState packetState) OnForwardPacket(
        MelranexDivert.WinDivertParseResult parseResult, ProtocolKind protocolKind, PerProtocolMap protocolMap)
    {
        var ipHdr = parseResult.IPv4Header;
        if (ipHdr == null)
        {
            return (TargetInterface.Forward, PacketState.Untouched);
        }

        var ipPortPair = parseResult.GenerateNatTuple();
        
        // The drop test needs this machine's meshnet address, so it runs only once Gateway.LocalIp
        // is known. Until then every packet passes untouched.
        if (Routing.Gateway.LocalIp != null && ShouldDropPacket(ipPortPair, Routing.Gateway.LocalIp.ToIp4()))
        {
            return (TargetInterface.Forward, PacketState.Drop);
        }
        
        if (Routing.Gateway.LocalIp == null)
        {
            return (TargetInterface.Forward, PacketState.Untouched);
        }
        
        var moment = _timeProvider.Now;
        // moving records whether this pair is to be logged, and it gates the debug logging below.
        var moving = _routingOptions.DoLogPacket.Invoke(TargetInterface.Forward, ipPortPair);

        // Traffic with no meshnet address on either side is not NAT work and is left alone.
        if (!PacketCategorizer.ContainsMeshnetIp(ipPortPair))
        {
            _routingOptions.Log($"Skipping: {ipPortPair}.", MelranexLogLevel.Debug);
            return (TargetInterface.Forward, PacketState.Untouched);
        }

        var forwarded = NatHandlers.ForwardPacketPerProtocolHandler(
            ipPortPair, protocolMap, Routing.Clients, moment, Routing.Gateway.Ip.ToIp4(), _routingOptions);

        // When NatHandlers reports a drop, the packet is sent to no interface.
        if (forwarded.packetDropped)
        {
            return (TargetInterface.None, PacketState.Modified);
        }

        // The rights check runs only after ForwardPacketPerProtocolHandler has already handled the
        // pair.
        if (!ShouldHaveLocalAccess(ipPortPair, Routing))
        {
            return (TargetInterface.None, PacketState.Drop);
        }
        
        // Only packets that pass every check refresh the client's last-seen time. The source
        // address is then set to Gateway.Ip for private LAN destinations and to Gateway.LocalIp
        // otherwise.
        NotifyOnClientConnected(ipPortPair, moment, _routingOptions, _internalNatEvents, ClientUsageDateTimes);

        // local address
        ipHdr->SrcAddr = ipPortPair.Remote.Ip.IsPrivateNetworkIp() ? Routing.Gateway.Ip : Routing.Gateway.LocalIp;
        
        PacketState packetState;
        // A non-null natPort means the pair was already mapped. Otherwise the code expects
        // NatHandlers to have reserved a new gateway port, which the ! operator assumes is
        // present. Either port replaces the source port.
        if (forwarded.natPort != null)
        {
            // outgoing SYN of already mapped
            PacketUtilities.UpdatePort(parseResult, forwarded.natPort.Value, true);
            if (moving)
            {
                _routingOptions.Log(() => 
                    $"After Forward handling ALREADY MAPPED PORT: {protocolMap.LoggingTextOfPort(ipPortPair.Local.Port)}.",
                    MelranexLogLevel.Debug);
            }
        }
        else
        {
            // new remote machine - remote IP --> GatewayIp
            var portValue = forwarded.occupiedGatewayPortValue!.Value;
            PacketUtilities.UpdatePort(parseResult, portValue, true);
            if (moving)
            {
                _routingOptions.Log(() =>
                    $"After Forward handling NEWLY MAPPED PORT: {protocolMap.LoggingTextOfPort(ipPortPair.Local.Port)}.",
                    MelranexLogLevel.Debug);
            }
        }

        // Private LAN destinations are marked Forwarded and other destinations Modified; both go
        // to NetworkToLocalMachine.
        packetState = ipPortPair.Remote.Ip.IsPrivateNetworkIp() ? PacketState.Forwarded : PacketState.Modified;
        return (TargetInterface.NetworkToLocalMachine, packetState);
    }

    public static void NotifyOnClientConnected(IpPortPair ipPortPair, 
        DateTime moment, 
        RoutingOptions routingOptions,
        InternalNatEvents internalNatEvents,
        Dictionary<IPAddress,DateTime> clientUsageDateTimes)
    {
        // Packets between two meshnet addresses are not counted as client activity.
        if (ipPortPair.BothMeshnetIp())
        {
            return;
        }
        
        IPAddress newPeerAddress = ipPortPair.Local.Ip.ToIpAddress();
        if (!clientUsageDateTimes.ContainsKey(newPeerAddress))
        {
            routingOptions.Log($"Client connected: {newPeerAddress}.", MelranexLogLevel.Information);
            // clientUsageDateTimes does not contain
            // an address --> triggering client connected function 
            routingOptions.OnClientConnected(newPeerAddress);
            internalNatEvents.OnClientConnected(newPeerAddress);
        }

        // The timestamp is written on every call, so repeat packets keep the client alive without
        // raising connected events again.
        clientUsageDateTimes[newPeerAddress] = moment;
    }
    
    public static bool ShouldDropPacket(IpPortPair ipPortPair, IpV4 thisDeviceMachineIp)
    {
        if (ipPortPair.BothMeshnetIp() == false)
        {
            return false;
        }

        if (ipPortPair.Remote.Ip == thisDeviceMachineIp)
        {
            // packet of meshnet clients being forwarded to the gateway machine 
            return false;
        }
            
        return PacketCategorizer.IsSpecialMeshnetIp(ipPortPair.Remote.Ip) == false;
    }
    
    public void DisconnectAllPeers() => CleanupPeers(_ => true);

    private void CleanupPeers(Func<KeyValuePair<IPAddress, DateTime>, bool> filter)
    {
        // Runs under Gil.Locker, so the scan never overlaps other work locked on it. Each address
        // the cleaner yields for the filter is logged and reported through both disconnected
        // callbacks.
        Gil.RunLocked(() =>
        {
            var cleaner =
                new DictionaryCleaner<IPAddress, DateTime>(ClientUsageDateTimes);
            foreach (var address in cleaner.Cleanup(filter))
            {
                _routingOptions.Log($"Client disconnected: {address}.", MelranexLogLevel.Information);
                _routingOptions.OnClientDisconnected?.Invoke(address);
                _internalNatEvents.OnClientDisconnected?.Invoke(address);
            }
        });
    }
}
