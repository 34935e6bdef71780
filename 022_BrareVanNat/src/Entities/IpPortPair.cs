/*
 * Pairs a local and a remote IpPort and writes them as "local->remote". New parses that same text
 * back, and SwapIps gives the reverse direction.
 */
using System;
namespace BrareVan.Nat.Entities;

public struct IpPortPair
{
    public IpPort Local;
    public IpPort Remote;

    /// <summary>
    /// Returns a copy with local and remote fields swapped.
    /// </summary>
    public IpPortPair SwapIps()
    {
        // Because this is a struct, the local is a copy, so swapping it leaves the caller's value
        // unchanged.
        var original = this;
        (original.Local, original.Remote) = (original.Remote, original.Local);
        return original;
    }

    public override string ToString()
    {
        return $"{Local}->{Remote}";
    }

    public static IpPortPair New(string packetPairStr)
    {
        // Expects text such as "a->b". Without the separator there is only one part, and split[1]
        // throws.
        var split = packetPairStr.Split("->", StringSplitOptions.RemoveEmptyEntries);
        return New(split[0], split[1]);
    }

    public static IpPortPair New(string localIpPortStr, string remoteIpPortStr)
    {
        var localIpPort = IpPort.New(localIpPortStr);
        var remoteIpPort = IpPort.New(remoteIpPortStr);
        return new IpPortPair() { Local = localIpPort, Remote = remoteIpPort };
    }
}
