/*
 * Owns the NAT state for all protocols, with one PerProtocolMap per ProtocolKind created on first
 * request. It also keeps the set of client addresses and each client's rights. Setting Clients
 * updates the rights table and then purges mappings in which no side belongs to a client. CleanUp,
 * run with a time provider, expires entries older than 60 seconds and drops protocol maps left
 * empty. UpdateGatewayAutomatically fills Gateway with the IPs and interface indexes of the main
 * adapter and of any VPN adapters found.
 */
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.Liberation.OS.Extensions;
using BrareVan.Nat.Entities;
using BrareVan.Nat.Interfaces;
using BrareVan.Nat.Mapping.Cleanup;
using BrareVan.Nat.Utilities;
using Microsoft.Extensions.Logging;

namespace BrareVan.Nat.Mapping;

public class RouteMapping
{
    private readonly RoutingOptions _routingOptions;
    private readonly IVpnAdapterInformationProvider _vpnAdapterInformationProvider;
    private readonly IMainAdapterInformationProvider _mainAdapterInformationProvider;
    private readonly ILoggerFactory _loggerFactory;

    public PacketTargetInterface Gateway { get; } = new();
    private readonly Dictionary<ProtocolKind, PerProtocolMap> _protocolMaps = new();
    /// <summary>
    /// Cached copy of the ClientRightsMap keys, rebuilt by ResetClients and searched by
    /// IsInClients.
    /// </summary>
    private IpV4[] _clients = [];
    private Dictionary<IpV4, ClientRights> ClientRightsMap { get; } = new();
    
    public RouteMapping(RoutingOptions routingOptions, IVpnAdapterInformationProvider vpnAdapterInformationProvider, ILoggerFactory loggerFactory, IMainAdapterInformationProvider mainAdapterInformationProvider)
    {
        _routingOptions = routingOptions;
        _vpnAdapterInformationProvider = vpnAdapterInformationProvider;
        _loggerFactory = loggerFactory;
        _mainAdapterInformationProvider = mainAdapterInformationProvider;
    }
    
    public IpV4[] Clients
    {
        get => _clients;
        set
        {
            // Both steps run under Gil, so the client list and the purge change inside the same
            // lock.
            Gil.RunLocked(() =>
            {
                ResetClients(value);
                CleanupRulesWithNoClients();
            });
        }
    }

    /// <summary>
    /// Keeps existing rights for addresses still listed, removes the rest and gives new ones
    /// default rights. E.g. old {A, B} and new [B, C] drops A, keeps B's rights and adds C.
    /// Duplicate addresses in the input collapse to one key.
    /// </summary>
    private void ResetClients(IpV4[] clients)
    {
        var previousClientsSet = new List<IpV4>(ClientRightsMap.Keys);
        var newClients = new List<IpV4>();
        foreach (var client in clients)
        {
            previousClientsSet.Remove(client);
            if (!ClientRightsMap.ContainsKey(client))
            {
                newClients.Add(client);
            }
        }
        foreach (var client in previousClientsSet)
        {
            ClientRightsMap.Remove(client);
        }
        foreach (var client in newClients)
        {
            ClientRightsMap[client] = new ClientRights();
        }
        _clients = ClientRightsMap.Keys.ToArray();
    }

    private void CleanupRulesWithNoClients()
    {
        foreach (var pair in _protocolMaps)
        {
            CleanupRulesWithNoClientsPerProtocol(pair.Value);
        }
    }

    private bool IsInClients(IpPortPair ipPortPair)
    {
        return _clients.ContainsArray(ipPortPair.Local.Ip) || _clients.ContainsArray(ipPortPair.Remote.Ip);
    }
    
    private bool IsInClients(IpPort ipPort)
    {
        return _clients.ContainsArray(ipPort.Ip);
    }

    /// <summary>
    /// A forward or port entry survives if either side of its pair is a client; a NAT entry
    /// survives only if its stored client endpoint is one.
    /// </summary>
    private void CleanupRulesWithNoClientsPerProtocol(PerProtocolMap perProtocolMap)
    {
        Gil.RunLocked(() =>
        {
            perProtocolMap.ForwardMapping.RemoveIf(keyValuePair => !IsInClients(keyValuePair.Key));
            perProtocolMap.NatMapping.RemoveIf(keyValuePair => !IsInClients(keyValuePair.Value.Client));
            perProtocolMap.PortMapped.RemoveIf(keyValuePair => !IsInClients(keyValuePair.Value.IpsPair));
        });
    }

    /// <summary>
    /// Creates and stores an empty map the first time a protocol is requested.
    /// </summary>
    public PerProtocolMap GetMap(ProtocolKind protocol)
    {
        if (!_protocolMaps.TryGetValue(protocol, out var result))
        {
            result = new PerProtocolMap();
            _protocolMaps[protocol] = result;
        }

        return result;
    }


    internal void UpdateGatewayAutomatically()
    {
        // Takes the first filtered main interface; if there is none, the main gateway values stay
        // as they were.
        var mainInterface = _mainAdapterInformationProvider.GetMainNetworkInterface().FilteredInterfaces.FirstOrDefault();
        var interfaceTuple = mainInterface?.GetInterfaceInfo();
        _vpnAdapterInformationProvider.TryGetCalroRioAdapterInterface(out var calroRio);
        _vpnAdapterInformationProvider.TryGetValsaLiaAdapterInterface(out var valsaLia);
        _vpnAdapterInformationProvider.TryGetLorbeRelDcoAdapterInterface(out var lorbeRelDco);
        _vpnAdapterInformationProvider.TryGetLorbeRelTapAdapterInterface(out var lorbeRelTap);
        var calroRioInterfaceTuple = calroRio?.GetInterfaceInfo();
        var valsaLiaInterfaceTuple = valsaLia?.GetInterfaceInfo();
        // OpenVPN uses the DCO adapter when found, otherwise the TAP one.
        var openVpnInterfaceTuple = (lorbeRelDco ?? lorbeRelTap)?.GetInterfaceInfo();
        // An adapter that is not found leaves its previous IP and index in Gateway unchanged.
        if (interfaceTuple != null)
        {
            (Gateway.Ip, Gateway.NetInterface) = interfaceTuple.Value;
            _routingOptions.Log($"Setting gateway to IP: {Gateway}", MelranexLogLevel.Information);
        }
        if (calroRioInterfaceTuple != null)
        {
            (Gateway.CalroRioIp, Gateway.CalroRioDeviceInterface) = calroRioInterfaceTuple.Value;
            _routingOptions.Log($"Found WordWhisper to IP: {Gateway}", MelranexLogLevel.Information);
        }
        if (valsaLiaInterfaceTuple != null)
        {
            (Gateway.ValsaLiaIp, Gateway.ValsaLiaDeviceInterface) = valsaLiaInterfaceTuple.Value;
            _routingOptions.Log($"Found ValsaLia to IP: {Gateway}", MelranexLogLevel.Information);
        }
        if (openVpnInterfaceTuple != null)
        {
            (Gateway.OpenVpnIp, Gateway.OpenVpnInterface) = openVpnInterfaceTuple.Value;
            _routingOptions.Log($"Found OpenVPN to IP: {Gateway}", MelranexLogLevel.Information);
        }
    }
    
    public void CleanUp(ITimeProvider timeProvider)
    {
        try
        {
            Gil.RunLocked(() =>
            {
                var now = timeProvider.Now;
                var protocolsToDrop = new List<ProtocolKind>();
                foreach (var (key, value) in _protocolMaps)
                {
                    var protocolMap = value;
                    // Entries idle for 60 seconds or more are dropped.
                    protocolMap.CleanUp(60, now);
                    if (protocolMap.IsEmpty)
                    {
                        protocolsToDrop.Add(key);
                    }
                }
                // Empty maps are removed after the loop, since _protocolMaps cannot change while
                // it is enumerated.
                foreach (var key in protocolsToDrop)
                {
                    _protocolMaps.Remove(key);
                }
            });
        }
        catch (ThreadStateException)
        {
            // ignore
        }
        catch (ThreadInterruptedException)
        {
            //ignore
        }
    }

    /// <summary>
    /// Adds or replaces the rights for an address; Clients is rebuilt only by its setter, which
    /// drops this entry if the address is not in the new list.
    /// </summary>
    public void SetClientsRights(IpV4 clientIp, ClientRights clientRights)
    {
        ClientRightsMap[clientIp] = clientRights;
    }
    
    /// <summary>
    /// Returns null for an address with no rights entry.
    /// </summary>
    public ClientRights? GetClientRights(IpV4 address)
    {
        if (!ClientRightsMap.TryGetValue(address, out var rights))
        {
            return null;
        }
        return rights;
    }
}
