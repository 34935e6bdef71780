using System;
using System.Net;
using System.Net.Sockets;

namespace BrareVan.Liberation.Network.Firewall.WFP
{
    public static class Utils
    {
        public static void ParseAddressOrSubnetV4(string subnet, out uint addr, out uint mask)
        {
            addr = 0;
            mask = 0;

            var parts = subnet.Split(new[] { '/', (char)1 });
            if (1 <= parts.Length)
            {
                var ip = IPAddress.Parse(parts[0]);
                // An IPv6 literal parses successfully but is rejected here.
                if (ip.AddressFamily != AddressFamily.InterNetwork)
                {
                    throw new System.ArgumentOutOfRangeException(nameof(subnet));
                }
                addr = AddressHelpers.GetIpAddrV4(ip.GetAddressBytes());
                mask = uint.MaxValue;
            }
            
            if (2 == parts.Length)
            {
                // byte.Parse rejects a missing or non-numeric prefix and values above 255, and
                // GetIpMaskV4 rejects values above 32.
                mask = AddressHelpers.GetIpMaskV4(byte.Parse(parts[1]));
            }
            
            // More than one '/' gives three or more parts, which is rejected only after the first
            // part has been parsed.
            if (1 > parts.Length || 2 < parts.Length)
            {
                throw new System.ArgumentOutOfRangeException(nameof(subnet));
            }
        }

        public static bool TryParseAddressOrSubnetV4(
            string subnet,
            out uint addr,
            out uint mask)
        {
            // Any exception from parsing, including FormatException from IPAddress.Parse or
            // byte.Parse, becomes false.
            try
            {
                ParseAddressOrSubnetV4(subnet, out addr, out mask);
                return true;
            }
            catch
            {
                // C# definite assignment requires the out values to be set on this path; failure
                // yields zero address and mask.
                addr = 0;
                mask = 0;
            }

            return false;
        }

        public static void ParseAddressOrSubnetV6(string subnet, out byte[] addr, out byte prefix)
        {
            addr = new byte[0];
            prefix = 0;

            var parts = subnet.Split(new[] { '/', (char)1 });
            if (1 <= parts.Length)
            {
                var ip = IPAddress.Parse(parts[0]);
                if (ip.AddressFamily != AddressFamily.InterNetworkV6)
                {
                    throw new System.ArgumentOutOfRangeException(nameof(subnet));
                }
                addr = ip.GetAddressBytes();
            }

            // Without a '/', prefix stays 0, whereas the IPv4 parser yields a full mask; the
            // prefix is not checked against 128 here.
            if (2 == parts.Length)
            {
                prefix = byte.Parse(parts[1]);
            }

            if (1 > parts.Length || 2 < parts.Length)
            {
                throw new System.ArgumentOutOfRangeException(nameof(subnet));
            }
        }

        public static bool TryParseAddressOrSubnetV6(
            string subnet,
            out byte[] addr,
            out byte prefix)
        {
            try
            {
                ParseAddressOrSubnetV6(subnet, out addr, out prefix);
                return true;
            }
            catch
            {
                // Failure yields an empty array and prefix 0.
                addr = new byte[0];
                prefix = 0;
            }

            return false;
        }
    }
}
