/*
 * Converts IPv4 addresses and prefix lengths to host-order integers, converts IPv6 addresses to
 * BigInteger through Helpers.AddressHelper, and converts both back. It then builds inclusive
 * ranges that cover a start-to-end span while leaving out single hole values. The three range
 * builders share one walk: holes go into a sorted, de-duplicated set, and each hole closes the
 * current range one below it and opens the next range one above it. The range lists become
 * "start-end" strings joined by commas. A set helper splits two address lists by their text form.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Numerics;
using System.Net.Sockets;

namespace BrareVan.Liberation.Network.Firewall
{
    internal class AddressHelpers
    {
        // convert byte[] to uint32
        public static uint GetIpAddrV4(byte[] addr)
        {
            // Only four-byte input is accepted, so a 16-byte IPv6 array is rejected.
            if (4 != addr.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(addr));
            }

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(addr);
            }

            return BitConverter.ToUInt32(addr, 0);
        }

        // convert number of bits set from left to an uint32
        public static uint GetIpMaskV4(byte bits)
        {
            // Prefix lengths above 32 cannot form an IPv4 mask.
            if (32 < bits) {
                throw new ArgumentOutOfRangeException(nameof(bits));
            }

            // Zero needs its own case because C# masks a 32-bit shift count to its low five bits,
            // so shifting by 32 would shift by 0 and return all ones instead of an empty mask.
            if (0 == bits)
            {
                return 0;
            }

            // The set bits are shifted left past the host part, e.g. 24 bits gives MaxValue << 8 =
            // 0xFFFFFF00, which is 255.255.255.0.
            return uint.MaxValue << (32 - bits);
        }

        // useful for debugging
        public static uint ConvertIPv4ToUint(IPAddress ipAddr) {
            // Same byte-order handling as GetIpAddrV4, so the resulting values compare in address
            // order, which the range builders rely on.
            byte[] addr = ipAddr.GetAddressBytes();
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(addr);
            }

            return BitConverter.ToUInt32(addr, 0);
        }

        // useful for debugging
        public static IPAddress ConvertUintToIPv4(uint addr) {
            // Inverse of ConvertIPv4ToUint: GetBytes yields host order, so on little-endian hosts
            // the bytes are reversed back to network order, e.g. 0xC0A8010A gives 192.168.1.10.
            byte[] bytes = BitConverter.GetBytes(addr);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            return new IPAddress(bytes);
        }

        // useful for calculations
        public static BigInteger ConvertIPv6ToBigInteger(IPAddress ipAddr) {
            // The conversion in address order is the one that Helpers.AddressHelper does.
            return Helpers.AddressHelper.ConvertIPv6ToBigInteger(ipAddr);
        }

        // useful for debugging
        public static IPAddress ConvertBigIntegerToIPv6(BigInteger addr) {
            return Helpers.AddressHelper.ConvertBigIntegerToIPv6(addr);
        }

        public static IEnumerable<string> ConvertToStrings(IEnumerable<IPAddress> addresses)
        {
            // Lazy: each address is formatted only as the caller enumerates.
            foreach (IPAddress ip in addresses)
            {
                yield return ip.ToString();
            }
        }

        public static List<IPv4RawAddressRange> CreateIPv4AddressRangeWithHoles(IPAddress start, IEnumerable<IPAddress> holes, IPAddress end)
        {
            // Ordered list of holes
            SortedSet<uint> listUIPv4Holes = new SortedSet<uint>();
            // Only IPv4 holes are kept, so a mixed-family list can be passed; the set sorts them
            // numerically and drops duplicates, which the walk below needs.
            foreach (IPAddress addr in holes) {
                if (AddressFamily.InterNetwork == addr.AddressFamily) {
                    listUIPv4Holes.Add(ConvertIPv4ToUint(addr));
                }
            }

            // The result
            List<IPv4RawAddressRange> resultRangeList = new List<IPv4RawAddressRange>();

            uint uIPStart = ConvertIPv4ToUint(start);

            foreach (uint uIPHole in listUIPv4Holes)
            {
                // avoid creating a range with empty set (start == end)
                if (uIPStart != uIPHole)
                {
                    IPv4RawAddressRange rangeToAdd = new IPv4RawAddressRange
                    {
                        Start = uIPStart,
                        End = uIPHole - 1
                    };
                    resultRangeList.Add(rangeToAdd);
                }

                // The next range opens just above the hole, so no hole falls inside any produced
                // range.
                uIPStart = uIPHole + 1;
            }

            // A last range is added unless a hole reaches the end.
            if (listUIPv4Holes.Count == 0 || listUIPv4Holes.Max < ConvertIPv4ToUint(end))
            {
                // The closing range runs from just past the last hole to end inclusive; with no
                // holes it is the whole start-to-end span.
                IPv4RawAddressRange lastRange = new IPv4RawAddressRange
                {
                    Start = uIPStart,
                    End = ConvertIPv4ToUint(end)
                };
                resultRangeList.Add(lastRange);
            }

            return resultRangeList;
        }

        /// <summary>
        /// Same walk as the IPv4 version, with ordering following BigInteger values in address
        /// order.
        /// </summary>
        public static List<IPv6RawAddressRange> CreateIPv6AddressRangeWithHoles(IPAddress start, IEnumerable<IPAddress> holes, IPAddress end)
        {
            // Ordered list of holes
            SortedSet<BigInteger> listUIPv6Holes = new SortedSet<BigInteger>();
            foreach (IPAddress addr in holes)
            {
                // IPv4 holes are ignored here, mirroring the IPv4 builder.
                if (AddressFamily.InterNetworkV6 == addr.AddressFamily) {
                    listUIPv6Holes.Add(ConvertIPv6ToBigInteger(addr));
                }
            }

            // The result
            List<IPv6RawAddressRange> resultRangeList = new List<IPv6RawAddressRange>();

            BigInteger uIPStart = ConvertIPv6ToBigInteger(start);

            // Bounds are inclusive, so each hole splits the span into a part ending one below it
            // and a part starting one above it.
            foreach (BigInteger uIPHole in listUIPv6Holes)
            {
                // avoid creating a range with empty set (start == end)
                if (uIPStart != uIPHole)
                {
                    IPv6RawAddressRange rangeToAdd = new IPv6RawAddressRange
                    {
                        Start = uIPStart,
                        End = uIPHole - 1
                    };
                    resultRangeList.Add(rangeToAdd);
                }

                uIPStart = uIPHole + 1;
            }

            // Without holes this yields the single range from start to end.
            if (listUIPv6Holes.Count == 0 || listUIPv6Holes.Max < ConvertIPv6ToBigInteger(end))
            {
                IPv6RawAddressRange lastRange = new IPv6RawAddressRange
                {
                    Start = uIPStart,
                    End = ConvertIPv6ToBigInteger(end)
                };
                resultRangeList.Add(lastRange);
            }

            return resultRangeList;
        }

        public static List<PortRange> CreatePortRangeWithHoles(ushort start, IEnumerable<ushort> holes, ushort end)
        {
            // Ordered list of holes
            SortedSet<ushort> listPortsHoles = new SortedSet<ushort>();
            // Ports need no family filter; the set only sorts them and drops duplicates.
            foreach (ushort ushortPort in holes)
            {
                listPortsHoles.Add(ushortPort);
            }

            // The result
            List<PortRange> resultRangeList = new List<PortRange>();

            ushort portStart = start;

            foreach (ushort uPortHole in listPortsHoles)
            {
                // avoid creating a range with empty set (start == end)
                if (portStart != uPortHole)
                {
                    // Example: start 1000, hole 1005, end 1010 gives 1000-1004 here and, after the
                    // loop, 1006-1010.
                    PortRange rangeToAdd = new PortRange
                    {
                        Start = portStart,
                        End = (ushort)(uPortHole - 1)
                    };
                    resultRangeList.Add(rangeToAdd);
                }

                // The cast is needed because ushort arithmetic is carried out in int.
                portStart = (ushort)(uPortHole + 1);
            }

            if (listPortsHoles.Count == 0 || listPortsHoles.Max < end)
            {
                PortRange lastRange = new PortRange
                {
                    Start = portStart,
                    End = end
                };
                resultRangeList.Add(lastRange);
            }

            return resultRangeList;
        }

        public static string ConvertToCommaSeparatedRanges(IEnumerable<PortRange> listRanges)
        {
            // Each range is written as "start-end" plus a comma, and the trailing comma is cut at
            // the end; ranges 1000-1004 and 1006-1010 give "1000-1004,1006-1010", and empty input
            // returns an empty string.
            string str = "";
            int count = 0;

            foreach (PortRange range in listRanges)
            {
                ushort rangeStart = range.Start;
                ushort rangeEnd = range.End;
                str += rangeStart.ToString();
                str += "-";
                str += rangeEnd.ToString();
                str += ",";
                count++;
            }
            // The count guard keeps Remove from running on an empty string, where Length - 1 would
            // be -1.
            if (count > 0)
            {
                str = str.Remove(str.Length - 1);
            }

            return str;
        }

        public static string ConvertToCommaSeparatedRanges(IEnumerable<IPv4RawAddressRange> listRanges)
        {
            string str = "";
            int count = 0;

            foreach (IPv4RawAddressRange range in listRanges)
            {
                IPAddress rangeStart = ConvertUintToIPv4(range.Start);
                IPAddress rangeEnd = ConvertUintToIPv4(range.End);
                str += rangeStart.ToString();
                str += "-";
                str += rangeEnd.ToString();
                str += ",";
                count++;
            }
            if (count > 0)
            {
                str = str.Remove(str.Length - 1);
            }

            return str;
        }

        public static string ConvertToCommaSeparatedRanges(IEnumerable<IPv6RawAddressRange> listRanges)
        {
            string str = "";
            int count = 0;

            foreach (IPv6RawAddressRange range in listRanges)
            {
                // The BigInteger bounds are converted back through Helpers.AddressHelper and
                // printed in IPAddress.ToString's IPv6 form.
                IPAddress rangeStart = ConvertBigIntegerToIPv6(range.Start);
                IPAddress rangeEnd = ConvertBigIntegerToIPv6(range.End);
                  str += rangeStart.ToString();
                str += "-";
                str += rangeEnd.ToString();
                str += ",";
                count++;
            }
            if (count > 0)
            {
                str = str.Remove(str.Length - 1);
            }

            return str;
        }

        public static string ConvertToCommaSeparatedList(IEnumerable<IPAddress> listAddr)
        {
            // Same trailing-comma handling as the range formatters; addresses of both families may
            // be mixed.
            string str = "";
            int count = 0;

            foreach (IPAddress ipAddr in listAddr)
            {
                str += (ipAddr.ToString());
                str += ",";
                count++;
            }
            if (count > 0)
            {
                str = str.Remove(str.Length - 1);
            }

            return str;
        }

        /// <summary>
        /// Compares the two lists by text form, so equal addresses held in different IPAddress
        /// instances match and duplicates within a list collapse. Each non-null output list gets
        /// the matching addresses appended, not replaced, as freshly parsed IPAddress objects.
        /// Passing null skips that result.
        /// </summary>
        public static void GetAddressIntersectionAndDifference(
            IEnumerable<IPAddress> list1,
            IEnumerable<IPAddress> list2,
            List<IPAddress>? union,
            List<IPAddress>? intersection,
            List<IPAddress>? inside1Only,
            List<IPAddress>? inside2Only)
        {
            // Split by different IP types
            SortedSet<string> inside1and2 = new SortedSet<string>();
            // Each list gets its own set for the membership tests below, and both lists also feed
            // the shared set that gives the union.
            SortedSet<string> inside1 = new SortedSet<string>();
            SortedSet<string> inside2 = new SortedSet<string>();

            foreach (IPAddress ipAddr in list1)
            {
                string ipStr = ipAddr.ToString();
                inside1.Add(ipStr);
                inside1and2.Add(ipStr);
            }
            foreach (IPAddress ipAddr in list2)
            {
                string ipStr = ipAddr.ToString();
                inside2.Add(ipStr);
                inside1and2.Add(ipStr);
            }

            // calculate union
            if (union != null)
            {
                foreach (string ipStr in inside1and2)
                {
                    IPAddress ipAddr = IPAddress.Parse(ipStr);
                    union.Add(ipAddr);
                }
            }

            // calculate intersection
            if (intersection != null) {
                foreach (string ipStr in inside1)
                {
                    if (inside2.Contains(ipStr))
                    {
                        IPAddress ipAddr = IPAddress.Parse(ipStr);
                        intersection.Add(ipAddr);
                    }
                }
            }

            // calculate inside1Only
            if (inside1Only != null) {
                foreach (string ipStr in inside1)
                {
                    if (!inside2.Contains(ipStr))
                    {
                        IPAddress ipAddr = IPAddress.Parse(ipStr);
                        inside1Only.Add(ipAddr);
                    }
                }
            }

            // calculate inside2Only
            if (inside2Only != null) {
                foreach (string ipStr in inside2)
                {
                    if (!inside1.Contains(ipStr))
                    {
                        IPAddress ipAddr = IPAddress.Parse(ipStr);
                        inside2Only.Add(ipAddr);
                    }
                }
            }
        }

        /// <summary>
        /// Inclusive host-order bounds, produced by the IPv4 builder and printed by its formatter.
        /// </summary>
        public struct IPv4RawAddressRange
        {
            public uint Start;
            public uint End;
        }

        /// <summary>
        /// Inclusive bounds held as BigInteger values in address order.
        /// </summary>
        public struct IPv6RawAddressRange
        {
            public BigInteger Start;
            public BigInteger End;
        }

        /// <summary>
        /// Inclusive port bounds; a single port has Start equal to End.
        /// </summary>
        public struct PortRange
        {
            public ushort Start;
            public ushort End;
        }
    }
}
