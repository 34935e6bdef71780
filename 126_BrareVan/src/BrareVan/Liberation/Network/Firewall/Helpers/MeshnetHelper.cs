using BrareVan.Liberation.Network.Firewall.Models;
using System.Collections.Generic;
using System.Net;
using System.Numerics;
using System.Net.Sockets;

namespace BrareVan.Liberation.Network.Firewall.Helpers
{
    internal static class MeshnetHelper
    {
        /// <summary>
        /// Create series of ranges from the start and excluding the holes to the end
        /// </summary>
        /// <param name="start">Start of range</param>
        /// <param name="holes">What to exclude from start to the end addresses</param>
        /// <param name="end">How to end a series of ranges</param>
        /// <returns>A series of IPv4 address ranges</returns>
        public static IpV4RawAddressRange[] CreateIPv4AddressRangeWithHoles(IPAddress start, IEnumerable<IPAddress> holes, IPAddress end)
        {
            // Holes are sorted and made unique so the walk below moves forward through the range.
            // IPv6 holes are ignored here.
            var holeIps = new SortedSet<uint>();
            foreach (var hole in holes)
            {
                if (AddressFamily.InterNetwork == hole.AddressFamily)
                {
                    holeIps.Add(AddressHelper.ConvertIPv4ToUint(hole));
                }
            }

            var ranges = new List<IpV4RawAddressRange>();
            var rangeStart = AddressHelper.ConvertIPv4ToUint(start);

            foreach (var rangeHole in holeIps)
            {
                // A hole equal to the current start would make an empty range, so only the start
                // is moved past it.
                if (rangeStart != rangeHole)
                {
                    ranges.Add(new IpV4RawAddressRange
                    {
                        Start = rangeStart,
                        End = rangeHole - 1
                    });
                }
                // Example: start 10, holes {12}, end 20 gives 10-11 and 13-20. Holes below start
                // or above end are not filtered out. A hole of uint.MaxValue wraps the next start
                // to 0.
                rangeStart = rangeHole + 1;
            }

            // The final range runs from just after the last hole to end, unless a hole reaches the
            // end, so with no holes the result is the single range start-end.
            if (holeIps.Count == 0 || holeIps.Max < AddressHelper.ConvertIPv4ToUint(end))
            {
                ranges.Add(new IpV4RawAddressRange
                {
                    Start = rangeStart,
                    End = AddressHelper.ConvertIPv4ToUint(end)
                });
            }

            return ranges.ToArray();
        }

        /// <summary>
        /// Create series of ranges from the start and excluding the holes to the end
        /// </summary>
        /// <param name="start">Start of range</param>
        /// <param name="holes">What to exclude from start to the end addresses</param>
        /// <param name="end">How to end a series of range</param>
        /// <returns>A series of IPv6 address ranges</returns>
        public static IpV6RawAddressRange[] CreateIPv6AddressRangeWithHoles(IPAddress start, IEnumerable<IPAddress> holes, IPAddress end)
        {
            // Only IPv6 holes are kept. They are ordered by the BigInteger value produced by
            // ConvertIPv6ToBigInteger, which follows address order.
            var holeIps = new SortedSet<BigInteger>();
            foreach (var hole in holes)
            {
                if (AddressFamily.InterNetworkV6 == hole.AddressFamily)
                {
                    holeIps.Add(AddressHelper.ConvertIPv6ToBigInteger(hole));
                }
            }

            var ranges = new List<IpV6RawAddressRange>();
            var rangeStart = AddressHelper.ConvertIPv6ToBigInteger(start);

            foreach (var rangeHole in holeIps)
            {
                if (rangeStart != rangeHole)
                {
                    ranges.Add(new IpV6RawAddressRange
                    {
                        Start = rangeStart,
                        End = rangeHole - BigInteger.One
                    });
                }
                // BigInteger does not wrap, so a start past the last hole is kept as is.
                rangeStart = rangeHole + BigInteger.One;
            }

            if (holeIps.Count == 0 || holeIps.Max < AddressHelper.ConvertIPv6ToBigInteger(end))
            {
                ranges.Add(new IpV6RawAddressRange
                {
                    Start = rangeStart,
                    End = AddressHelper.ConvertIPv6ToBigInteger(end)
                });
            }

            return ranges.ToArray();
        }

        /// <summary>
        /// Create series of port ranges from the start and excluding the holes to the end
        /// </summary>
        /// <param name="start">Start of range</param>
        /// <param name="holes">What to exclude from start to the end addresses</param>
        /// <param name="end">How to end a series of range</param>
        /// <returns>A series of port ranges</returns>
        public static PortRange[] CreatePortRangeWithHoles(ushort start, IEnumerable<ushort> holes, ushort end)
        {
            // The holes are sorted and made unique, and the ranges are built the same way as in
            // the IPv4 version.
            var holePorts = new SortedSet<ushort>();
            foreach (var hole in holes)
            {
                holePorts.Add(hole);
            }

            var ranges = new List<PortRange>();
            var rangeStart = start;

            foreach (var rangeHole in holePorts)
            {
                if (rangeStart != rangeHole)
                {
                    ranges.Add(new PortRange
                    {
                        Start = rangeStart,
                        End = (ushort)(rangeHole - 1)
                    });
                }
                // The cast wraps a hole of 65535 to a next start of 0. A hole of 0 at the first
                // step cannot wrap, because start equals it there and the range is skipped.
                rangeStart = (ushort)(rangeHole + 1);
            }

            if (holePorts.Count == 0 || holePorts.Max < end)
            {
                ranges.Add(new PortRange
                {
                    Start = rangeStart,
                    End = end
                });
            }

            return ranges.ToArray();
        }
    }
}
