using BrareVan.Nat.Entities;

namespace BrareVan.Nat;

/// <summary>
/// Classifies IPv4 addresses as private LAN or meshnet space. The extensions here are used to
/// decide whether a packet is translated, dropped or left alone.
/// </summary>
public static class PacketCategorizer
{
    /// <summary>
    /// Meshnet CGNAT range has bits of `10`.
    /// </summary>
    private static readonly IpV4 SpecialMask = IpV4.Parse("100.64.0.0");
    private static readonly IpV4 Bits10Mask = IpV4.Parse("255.192.0.0");
    private static readonly IpV4 Mask2Bits = IpV4.Parse("255.255.255.252");
    private static readonly IpV4 TargetIpToDrop = IpV4.Parse("100.64.0.1");
    
    public static bool IsPrivateNetworkIp(this IpV4 ipV4)
    {
        // A class (8-bit netmask) - 10.0.0.0/8
        // B class (16-bit netmask) - 172.16.0.0/12
        // C class (24-bit netmask) - 192.168.0.0/16
        var address = ipV4.Address;
        byte firstPart = Convert.ToByte(address & 0xFF);
        byte secondPart = Convert.ToByte(address >> 8 & 0xFF);
        return firstPart is 10
               || firstPart is 192 && secondPart is 168
               || firstPart is 172 && secondPart >= 16 && secondPart <= 31;
    }

    public static bool ContainLocalIp(this IpPortPair ipPortPair)
    {
        return ipPortPair.Local.Ip.IsPrivateNetworkIp() 
               || ipPortPair.Remote.Ip.IsPrivateNetworkIp();
    }

    private static bool IsIpMatchingMaskedIp(this IpV4 ipV4, IpV4 targetIp, IpV4 bitMask)
    {
        var ipInt = ipV4.Address;
        var targetInt = targetIp.Address;
        var bitMaskInt = bitMask.Address;
        return (ipInt & bitMaskInt) == (targetInt & bitMaskInt);
    }

    public static bool IsMeshnetIp(this IpV4 ipV4)
    {
        return ipV4.IsIpMatchingMaskedIp(SpecialMask, Bits10Mask);
    }
    
    public static bool ContainsMeshnetIp(this IpPortPair ipPortPair)
    {
        return IsMeshnetIp(ipPortPair.Local.Ip) 
               || IsMeshnetIp(ipPortPair.Remote.Ip);
    }
    
    public static bool BothMeshnetIp(this IpPortPair ipPortPair)
    {
        return ipPortPair.Local.Ip.IsMeshnetIp() 
               && ipPortPair.Remote.Ip.IsMeshnetIp();
    }

    public static bool IsSpecialMeshnetIp(IpV4 ipV4)
    {
        return ipV4.IsIpMatchingMaskedIp(TargetIpToDrop, Mask2Bits);
    }
}
