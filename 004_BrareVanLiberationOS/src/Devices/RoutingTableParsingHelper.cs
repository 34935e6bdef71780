/*
 * Reads the IPv4 forwarding table through the IP Helper API and returns the rows that are default
 * routes for the requested interface indexes.
 */
using System.Collections.Generic;
using System.Linq;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.NetworkManagement.IpHelper;
using Windows.Win32.Networking.WinSock;

namespace BrareVan.Liberation.OS.Devices;

internal static class RoutingTableParsingHelper
{
    internal static unsafe MIB_IPFORWARD_ROW2[] GetDefaultForwardingRows(params int[] interfacesIndexes)
    {
        if (interfacesIndexes.Length == 0)
        {
            return [];
        }
        // Any non-zero error code gives an empty result instead of an exception.
        var ipForwardingTable = (WIN32_ERROR)PInvoke.GetIpForwardTable2(ADDRESS_FAMILY.AF_INET, out var pTable);
        if (ipForwardingTable != 0)
        {
            return [];
        }

        var defaultForwardingRows = new List<MIB_IPFORWARD_ROW2>();
        try
        {
            for (var i = 0; i < pTable->NumEntries; i++)
            {
                var row = pTable->Table[i];
                // Keeps rows with a non-zero interface index, a zero destination address and an
                // index in the requested list.
                if (row.InterfaceIndex != 0 && row.DestinationPrefix.Prefix.Ipv4.sin_addr.S_un.S_addr == 0 && interfacesIndexes.Any(x => x == row.InterfaceIndex))
                {
                    defaultForwardingRows.Add(row);
                }
            }
        }
        finally
        {
            // The native table is freed even if the scan throws. The rows already collected are
            // struct copies, so they stay valid afterwards.
            PInvoke.FreeMibTable(pTable);
        }
        return defaultForwardingRows.ToArray();
    }
}
