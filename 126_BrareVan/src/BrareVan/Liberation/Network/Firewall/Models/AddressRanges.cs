using System.Numerics;

namespace BrareVan.Liberation.Network.Firewall.Models;

/// <summary>Inclusive IPv4 range, addresses as host-order integers.</summary>
public struct IpV4RawAddressRange
{
    public uint Start;
    public uint End;
}

/// <summary>Inclusive IPv6 range, addresses as 128-bit integers.</summary>
public struct IpV6RawAddressRange
{
    public BigInteger Start;
    public BigInteger End;
}

/// <summary>Inclusive port range.</summary>
public struct PortRange
{
    public ushort Start;
    public ushort End;
}
