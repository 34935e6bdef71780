/*
 * Keeps one protocol's NAT state in four dictionaries. NatMapping leads from a reply's key back to
 * the client endpoint, and ForwardMapping leads from an outgoing pair to its assigned gateway
 * port. PortMapped leads from that port to the original pair and its time, and MachinePortUsed
 * marks ports the machine itself uses. MapBackIp fills the first three together, GetForwardPort
 * and FindBackIp read them, and CleanUp expires them by age.
 */
using BrareVan.Nat.Entities;
using BrareVan.Nat.Mapping.Cleanup;
using BrareVan.Nat.Utilities;

namespace BrareVan.Nat.Mapping;

public class PerProtocolMap
{
    public Dictionary<NatPortKey, NatMapItem> NatMapping { get; } = new();
    public Dictionary<IpPortPair, Port> ForwardMapping { get; } = new();
    public Dictionary<Port, TimedIpPort> PortMapped { get; } = new();
    public Dictionary<Port, DateTime> MachinePortUsed { get; } = new();

    public bool IsEmpty => NatMapping.Count == 0 && ForwardMapping.Count == 0 &&
                           PortMapped.Count == 0 && MachinePortUsed.Count == 0;
    
    public Port? GetForwardPort(IpPortPair natTuple)
    {
        if (ForwardMapping.TryGetValue(natTuple, out var value))
        {
            return value;
        }
        return null;
    }

    /// <summary>
    /// Rewrites the pair's local side to the gateway address and a free port, then builds the reply
    /// key with SwapIps, so FindBackIp on a matching reply returns the client.
    /// </summary>
    public Port MapBackIp(IpPortPair nat, DateTime timeStamp, IpV4 gatewayAddress, bool isProtocolWithNoPort = false)
    {
        var origin = nat;

        var clientPair = nat.Local;
        nat.Local.Ip = gatewayAddress;
        Port port;
        if (!isProtocolWithNoPort)
        {
            // Starts from the client's own port, so that port is kept when it is free.
            port = FindFirstUnusedPort(origin.Local.Port);
            nat.Local.Port = port;
        }
        else
        {
            // Portless protocols all share port 0, so each new flow overwrites the previous
            // PortMapped entry; the previous flow's forward entry goes with it, and that flow is
            // mapped afresh on its next packet.
            port = Port.NewLittleEndian(0);
            if (PortMapped.TryGetValue(port, out var previous))
            {
                ForwardMapping.Remove(previous.IpsPair);
            }
        }

        var destination = nat.SwapIps();
        var key = destination.ToNatPortKey();
        // An existing entry for the same key is reused and overwritten with this client and time.
        if (!NatMapping.TryGetValue(key, out var value))
        {
            value = new NatMapItem();
            NatMapping[key] = value;
        }

        value.Client = clientPair;
        value.TimeStamp = timeStamp;
        ForwardMapping[origin] = port;
        PortMapped[port] = TimedIpPort.New(origin, timeStamp);
        return port;
    }

    /// <summary>
    /// Walks the Next chain from the given port past every port held by a mapping or by the
    /// machine.
    /// </summary>
    private Port FindFirstUnusedPort(Port port)
    {
        while (PortMapped.ContainsKey(port) || MachinePortUsed.ContainsKey(port))
        {
            port = port.Next;
        }
        return port;
    }

    /// <summary>
    /// Returns null when no mapping matches the reply's key.
    /// </summary>
    public NatMapItem FindBackIp(IpPortPair nat)
    {
        if (NatMapping.TryGetValue(nat.ToNatPortKey(), out var value))
        {
            return value;
        }
        return null;
    }

    public void CleanUp(int secondsToDrop, DateTime now)
    {
        PerProtocolMappingCleaner.CleanUp(this, secondsToDrop, now);
    }

    /// <summary>
    /// Marks a port as used by the machine now; FindFirstUnusedPort skips it until the 60-second
    /// machine-port cleanup drops it.
    /// </summary>
    public void UpdatedPort(Port port, DateTime now)
    {
        MachinePortUsed[port] = now;
    }

    public string LoggingTextOfPort(Port port)
    {
        if (PortMapped.ContainsKey(port))
        {
            var mapping = PortMapped[port];
            return $"Port {port} is mapped from site: {mapping.IpsPair.Remote} to client: {mapping.IpsPair.Local}";
        }

        if (MachinePortUsed.ContainsKey(port))
        {
            return $"Port: {port} is mapped by the MACHINE";
        }

        return $"Port: {port} is not mapped";
    }
}
