/*
 * Represents an IPv4 endpoint as an IpV4 plus a Port, with parsing from "ip:port" text and
 * conversions to and from System.Net.IPAddress. The extension methods test whether an endpoint, or
 * either side of an IpPortPair, matches an address exactly or after masking both addresses with
 * the same bit mask.
 */
namespace BrareVan.Nat.Entities;

using System;
using System.Net;

public struct IpPort
{
    public IpV4 Ip;
    public Port Port;

    public override bool Equals(object obj)
    {
        // obj must be a boxed IpPort; the cast throws for any other type.
        var other = (IpPort)obj;
        return Ip.Equals(other.Ip) && Port.Value == other.Port.Value;
    }

    public override int GetHashCode()
    {
        return (int)Ip.Address ^ Port.Value;
    }

    public override string ToString()
    {
        return $"{Ip}:{Port}";
    }

    public static IpPort New(string ipPortStr)
    {
        var parts = ipPortStr.Split(':');
        var port = ushort.Parse(parts[1]);
        return new IpPort { Ip = IpV4.Parse(parts[0]), Port = Port.NewLittleEndian(port) };
    }
}

public static class IpPortExtensions
{
    /// <summary>
    /// Only bits set in the mask are compared, e.g. mask 0xFF matches 0x11223344 with 0x55667744
    /// because both keep 0x44.
    /// </summary>
    public static bool MaskedAddress(uint address, IpV4 ipAddress, uint ipMask)
    {
        var a = address & ipMask;
        var b = ipAddress.Address & ipMask;
        return a == b;
    }

    public static bool IsIpMasked(this IpPort ipPort, IpV4 otherIp, IpMask ipMask = IpMask.OneByte)
    {
        var mask = (uint)ipMask;
        return MaskedAddress(ipPort.Ip.Address, otherIp, mask);
    }

    public static bool IsIpMasked(this IpPortPair ipPortPair, IpV4 ipAddress, IpMask ipMask = IpMask.OneByte)
    {
        return ipPortPair.Local.IsIpMasked(ipAddress, ipMask) || ipPortPair.Remote.IsIpMasked(ipAddress, ipMask);
    }

    public static bool IsIp(this IpPortPair anIpAddress, IPAddress ipAddress)
    {
        return anIpAddress.Local.IsIp(ipAddress) || anIpAddress.Remote.IsIp(ipAddress);
    }

    public static IpV4 ToIp4(this IPAddress ipAddress)
    {
        // IPAddress.Address works only for IPv4 and throws for IPv6; the cast keeps its 32 bits,
        // so ToIpAddress gives back the same address.
        return new IpV4((uint)ipAddress.Address);
    }

    public static bool IsIp(this IpPort ipPort, IPAddress otherIp)
    {
        return ipPort.Ip == otherIp.ToIp4();
    }

    public static IPAddress ToIpAddress(this IpV4 ipAddress)
    {
        return new IPAddress((uint)ipAddress.Address);
    }
    
    public static IPAddress[] ToIpAddresses(this IpV4[] ipAddresses)
    {
        var newArray = new List<IPAddress>(ipAddresses.Length);
        newArray.AddRange(ipAddresses.Select(ip => ip.ToIpAddress()));
        return newArray.ToArray();
    }
    
    public static IpV4[] ToIp4(this IPAddress[] ipAddresses)
    {
        var newArray = new List<IpV4>(ipAddresses.Length);
        newArray.AddRange(ipAddresses.Select(ip => new IpV4((uint)ip.Address)));
        return newArray.ToArray();
    }
}
