using BrareVan.Liberation.Network.Firewall.Models;
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Numerics;

namespace BrareVan.Liberation.Network.Firewall.Helpers
{
    public static class AddressHelper
    {
        /// <summary>
        /// Gets the big endian formed bitmask.
        /// </summary>
        /// <param name="bits">Number of prefixed bits.</param>
        /// <returns>The bitmask.</returns>
        public static uint GetIpMaskV4(byte bits)
        {
            if (bits > 32)
            {
                throw new ArgumentOutOfRangeException(nameof(bits));
            }

            // The zero case is separate because a C# uint shift count is masked to five bits, so
            // shifting by 32 would shift by 0 and return all ones. Example: bits 24 gives
            // 0xFFFFFF00.
            return bits == 0 ? 0u : uint.MaxValue << (32 - bits);
        }

        /// <summary>
        /// Create a big endian formed IP address from the byte array.
        /// </summary>
        /// <param name="addrBytes">Big endian formed bytes.</param>
        /// <returns>Big endian formed IP address.</returns>
        public static uint GetIpAddrV4(byte[] addrBytes)
        {
            // Exactly four bytes are required, so an IPv6 address is rejected here rather than
            // truncated.
            if (4 != addrBytes.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(addrBytes));
            }

            return BinaryPrimitives.ReadUInt32BigEndian(addrBytes);
        }

        /// <summary>
        /// Converts an IPv4 dotted-decimal representation to an integer.
        /// </summary>
        /// <param name="ipAddr">IP in (AAA.BBB.CCC.DDD) format.</param>
        /// <returns>An integer that represents the IP in a C-style 32-bit big endian representation (AAABBBCCCDDD).</returns>
        public static uint ConvertIPv4ToUint
        (
            IPAddress ipAddr
        )
        {
            // Only four address bytes fit here. An IPv6 address gives 16 bytes, and only its first
            // four are read.
            return BinaryPrimitives.ReadUInt32BigEndian(ipAddr.GetAddressBytes());
        }

        /// <summary>
        /// Converts a C-style 32-bit big endian representation (AAABBBCCCDDD) to an IPAddress containing the IP in (AAA.BBB.CCC.DDD) format.
        /// </summary>
        /// <param name="addr">A 32-bit big endian formed address.</param>
        /// <returns>An IPAddress containing the IP in (AAA.BBB.CCC.DDD) format.</returns>
        public static IPAddress ConvertUintToIPv4(uint addr)
        {
            Span<byte> bytes = stackalloc byte[4];

            // The most significant byte goes first, undoing ConvertIPv4ToUint. Example: 0xC0A80001
            // becomes 192.168.0.1.
            bytes[0] = (byte)(addr >> 24);
            bytes[1] = (byte)(addr >> 16);
            bytes[2] = (byte)(addr >> 8);
            bytes[3] = (byte)(addr);

            return new IPAddress(bytes);
        }

        /// <summary>
        /// Converts an IPv6 dotted-decimal representation to an BigInteger.
        /// </summary>
        /// <param name="ipAddr">IP in (AAAA:BBBB:CCCC:DDDD:EEEE:FFFF:GGGG:HHHH) format.</param>
        /// <returns>BigInteger that represents the IP in a C-style 128-bit big endian representation (AAAABBBBCCCCDDDDEEEEFFFFGGGGHHHH).</returns>
        internal static BigInteger ConvertIPv6ToBigInteger(IPAddress ipAddr)
        {
            // The bytes are read as an unsigned big endian number, so the value follows address
            // order.
            return new BigInteger(ipAddr.GetAddressBytes(), isUnsigned: true, isBigEndian: true);
        }

        /// <summary>
        /// Converts a C-style 128-bit big endian representation (AAAABBBBCCCCDDDDEEEEFFFFGGGGHHHH) to an IPAddress containing the IP in (AAAA:BBBB:CCCC:DDDD:EEEE:FFFF:GGGG:HHHH) format.
        /// </summary>
        /// <param name="addr">A 128-bit big endian formed address.</param>
        /// <returns>An IPAddress containing the IP in (AAAA:BBBB:CCCC:DDDD:EEEE:FFFF:GGGG:HHHH) format.</returns>
        internal static IPAddress ConvertBigIntegerToIPv6(BigInteger addr)
        {
            Span<byte> bytes = stackalloc byte[16];

            // ToByteArray writes little endian, so the bytes are reversed into address order. A
            // shorter array leaves the remaining bytes as the sign fill, zero or 0xFF, and a sign
            // byte past the sixteenth is dropped.
            if (addr.Sign < 0)
            {
                bytes.Fill(0xFF);
            }
            var raw = addr.ToByteArray();
            raw.AsSpan(0, Math.Min(raw.Length, bytes.Length)).CopyTo(bytes);
            bytes.Reverse();
            return new IPAddress(bytes);
        }

        /// <summary>
        /// Converts collection of IP addresses to collection of strings.
        /// </summary>
        /// <param name="addresses">Addresses to convert.</param>
        public static string[] ConvertToStrings(IEnumerable<IPAddress> addresses)
        {
            return addresses.Select(a => a.ToString()).ToArray();
        }

        /// <summary>
        /// Convert collection of IP addresses to single comma separated string.
        /// </summary>
        /// <param name="ipAddresses">List of addresses to convert.</param>
        /// <returns>Comma separated strings.</returns>
        public static string ConvertToCommaSeparatedStrings(IEnumerable<IPAddress> ipAddresses)
        {
            return string.Join(',', ipAddresses.Select(a => a.ToString()));
        }

        internal static string ConvertToCommaSeparatedRanges(IEnumerable<PortRange> listRanges)
        {
            // Each range is written as "start-end", for example "80-80,443-450".
            return string.Join(',', listRanges.Select(r => $"{r.Start}-{r.End}"));
        }

        internal static string ConvertToCommaSeparatedRanges(IEnumerable<IpV4RawAddressRange> listRanges)
        {
            static string Convert(IpV4RawAddressRange range)
            {
                var start = AddressHelper.ConvertUintToIPv4(range.Start);
                var end = AddressHelper.ConvertUintToIPv4(range.End);
                return $"{start}-{end}";
            }
            return string.Join(',', listRanges.Select(Convert));
        }

        internal static string ConvertToCommaSeparatedRanges(IEnumerable<IpV6RawAddressRange> listRanges)
        {
            static string Convert(IpV6RawAddressRange range)
            {
                var start = AddressHelper.ConvertBigIntegerToIPv6(range.Start);
                var end = AddressHelper.ConvertBigIntegerToIPv6(range.End);
                return $"{start}-{end}";
            }
            return string.Join(',', listRanges.Select(Convert));
        }

        /// <summary>
        /// Calculate the union, intersection and difference of two CIDR lists.
        /// </summary>
        /// <param name="list1">First list of IP-addresses.</param>
        /// <param name="list2">Second list of IP-addresses.</param>
        /// <param name="union">Union of two CIDR lists.</param>
        /// <param name="intersection">Intersection of two CIDR lists.</param>
        /// <param name="inside1Only">Addresses which present in first list only.</param>
        /// <param name="inside2Only">Addresses which present in second list only.</param>
        public static void GetAddressIntersectionAndDifference
        (
            IEnumerable<IPAddress> list1,
            IEnumerable<IPAddress> list2,
            List<IPAddress> union, List<IPAddress> intersection,
            List<IPAddress> inside1Only, List<IPAddress> inside2Only)
        {
            // Addresses are compared by their string form, so duplicates collapse and each output
            // list comes out in ordinal string order rather than numeric order.
            PreprocessSortedSets(list1, list2, out var set1, out var set2, out var set1And2);

            // Each output list is appended to rather than cleared. A null list is skipped even
            // though the parameter is not declared nullable.
            CalculateUnion(union, set1And2);
            CalculateIntersection(intersection, set1, set2);
            CalculateAMinusB(inside1Only, set1, set2);
            CalculateAMinusB(inside2Only, set2, set1);
        }

        /// <summary>
        /// set1And2 is filled in the same passes as the two single sets, so the input sequences are
        /// enumerated only once each.
        /// </summary>
        private static void PreprocessSortedSets(
            IEnumerable<IPAddress> list1,
            IEnumerable<IPAddress> list2,
            out SortedSet<string> set1,
            out SortedSet<string> set2,
            out SortedSet<string> set1And2)
        {
            set1And2 = new SortedSet<string>();

            set1 = new SortedSet<string>();
            foreach (var addr in list1)
            {
                var addrString = addr.ToString();
                set1.Add(addrString);
                set1And2.Add(addrString);
            }

            set2 = new SortedSet<string>();
            foreach (var addr in list2)
            {
                var addrString = addr.ToString();
                set2.Add(addrString);
                set1And2.Add(addrString);
            }
        }

        private static void CalculateUnion(List<IPAddress>? union, SortedSet<string> set1And2)
        {
            // Parsing the text back gives new IPAddress instances, not the caller's objects.
            union?.AddRange(set1And2.Select(IPAddress.Parse));
        }

        private static void CalculateIntersection(List<IPAddress>? intersection, SortedSet<string> set1, SortedSet<string> set2)
        {
            intersection?.AddRange(set1.Where(set2.Contains).Select(IPAddress.Parse));
        }

        private static void CalculateAMinusB(List<IPAddress>? aMinusB, SortedSet<string> setA, SortedSet<string> setB)
        {
            aMinusB?.AddRange(setA.Where(entry => !setB.Contains(entry)).Select(IPAddress.Parse));
        }
    }
}
