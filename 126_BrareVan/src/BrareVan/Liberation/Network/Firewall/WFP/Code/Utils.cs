/*
 * Parses an IPv4 or IPv6 address, optionally followed by a prefix length, into the numeric forms
 * used for subnet conditions. IPv4 yields the address and a mask as uints, and IPv6 yields the raw
 * address bytes and a prefix byte. Each throwing parser has a Try twin that catches any exception
 * and returns zeroed outputs with false.
 */
using System;
using System.Net;
using System.Net.Sockets;
using BrareVan.Liberation.Network.Firewall.Helpers;

namespace BrareVan.Liberation.Network.Firewall.WFP.Code;
public static class Utils
{
    public static void ParseAddressOrSubnetV4(string subnet, out uint addr, out uint mask)
    {
        addr = 0;
        mask = 0;

        string[] parts = subnet.Split('/', '\u0001');
        if (parts.Length < 1 || parts.Length > 2)
        {
            throw new ArgumentOutOfRangeException(nameof(subnet));
        }

        var ip = IPAddress.Parse(parts[0]);
        if (ip.AddressFamily != AddressFamily.InterNetwork)
        {
            throw new ArgumentOutOfRangeException(nameof(subnet));
        }

        addr = AddressHelper.GetIpAddrV4(ip.GetAddressBytes());
        // Without a prefix the mask is uint.MaxValue, so only the exact address matches; a prefix
        // above 255 such as "/300" makes byte.Parse throw OverflowException.
        mask = parts.Length == 2 ? AddressHelper.GetIpMaskV4(byte.Parse(parts[1])) : uint.MaxValue;
    }

    public static bool TryParseAddressOrSubnetV4(string subnet, out uint addr, out uint mask)
    {
        try
        {
            ParseAddressOrSubnetV4(subnet, out addr, out mask);
            return true;
        }
        catch
        {
            addr = 0;
            mask = 0;
            return false;
        }
    }

    public static void ParseAddressOrSubnetV6(string subnet, out byte[] addr, out byte prefix)
    {
        addr = [];

        string[] parts = subnet.Split('/', '\u0001');
        if (parts.Length < 1 || parts.Length > 2)
        {
            throw new ArgumentOutOfRangeException(nameof(subnet));
        }

        var ip = IPAddress.Parse(parts[0]);
        if (ip.AddressFamily != AddressFamily.InterNetworkV6)
        {
            throw new ArgumentOutOfRangeException(nameof(subnet));
        }

        addr = ip.GetAddressBytes();
        // When no prefix is given, the prefix byte is left at 0.
        prefix = parts.Length == 2 ? byte.Parse(parts[1]) : (byte)0;
    }

    public static bool TryParseAddressOrSubnetV6(string subnet, out byte[] addr, out byte prefix)
    {
        try
        {
            ParseAddressOrSubnetV6(subnet, out addr, out prefix);
            return true;
        }
        catch
        {
            addr = [];
            prefix = 0;
            return false;
        }
    }
}
