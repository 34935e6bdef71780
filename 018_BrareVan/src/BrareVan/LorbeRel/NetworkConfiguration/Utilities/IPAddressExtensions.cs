/*
 * Extension helpers for IP addresses. They classify IPv4 addresses as private or link-local by
 * their leading bytes, parse string arrays while dropping invalid entries, and build a subnet mask
 * from a CIDR prefix length.
 */
using System.Net;

namespace BrareVan.LorbeRel.NetworkConfiguration.Utilities;

public static class IPAddressExtensions
{
    public static bool IsPrivateIp(this IPAddress ipAddress)
    {
        var bytes = ipAddress.GetAddressBytes();
        // Matches 10/8, 192.168/16 and 172.16/12. Only the leading bytes are read, whatever the
        // address family.
        return bytes[0] == 10
            || (bytes[0] == 192 && bytes[1] == 168)
            || (bytes[0] == 172 && bytes[1] >= 16 && bytes[1] <= 31);
    }

    public static bool IsLinkLocalIp(this IPAddress ipAddress)
    {
        var bytes = ipAddress.GetAddressBytes();
        return bytes[0] == 169 && bytes[1] == 254;
    }

    public static IPAddress[] ParseIpAddresses(this string[] ipAddressStrings)
    {
        // Unparsable strings become null and OfType drops them, so the result can be shorter than
        // the input.
        return ipAddressStrings
            .Select(ParseIpAddressOrDefault)
            .OfType<IPAddress>()
            .ToArray();
    }

    private static IPAddress? ParseIpAddressOrDefault(string ip)
        => IPAddress.TryParse(ip, out var parsedIp) ? parsedIp : default;

    public static IPAddress? Ipv4CidrPrefixToSubnetMask(this byte prefix)
    {
        ArgumentOutOfRangeException.ThrowIfGreaterThan<int>(prefix, 32);
        // C# takes a uint shift count modulo 32, so a shift by 32 would leave the value unchanged;
        // prefix 32 is handled separately.
        if (prefix == 32)
        {
            return IPAddress.Broadcast;
        }

        // Prefix 20 gives uint.MaxValue >> 20 = 0x00000FFF, inverted to 0xFFFFF000, which is
        // 255.255.240.0. Prefix 0 gives 0.0.0.0.
        uint mask = ~(uint.MaxValue >> prefix);
        Span<byte> result = stackalloc byte[4];

        BitConverter.TryWriteBytes(result, mask);
        // The bytes are written in machine order, so on little-endian they are reversed to put the
        // most significant byte first.
        if (BitConverter.IsLittleEndian)
        {
            result.Reverse();
        }
        return new IPAddress(result);
    }
}
