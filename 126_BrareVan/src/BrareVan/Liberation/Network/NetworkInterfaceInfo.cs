/*
 * Finds network adapters whose Name or Description exactly equals one of the given strings, then
 * converts each adapter's GUID Id into a 64-bit interface LUID with ConvertInterfaceGuidToLuid.
 * The GetInterfaceLuid methods are strict: a non-GUID Id throws from Guid.Parse, and a failed
 * conversion throws Win32Exception. The TryGetInterfaceInfo methods never fail on a single
 * adapter. Instead they return a record with a null Id and/or Luid. An empty list of names returns
 * an empty array without enumerating any adapters.
 */
#nullable enable

using System;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using Windows.Win32;

namespace BrareVan.Liberation.Network;

public record struct NetworkInterfaceInfo(string? Name, string? Description, Guid? Id, ulong? Luid);

public static class NetworkInterfaceLuids
{
    /// <summary>
    /// One name can match several adapters, or none, so the result can hold any number of LUIDs.
    /// </summary>
    public static ulong[] GetInterfaceLuidFromName(string adapterNameOrDescription)
    {
        NetworkInterface[]? netInterfaces = GetInterfacesByNameOrDescription([adapterNameOrDescription]);
        return GetInterfaceLuids(netInterfaces);
    }

    public static ulong[] GetInterfaceLuidsFromNames(string[] adapterNamesOrDescriptions)
    {
        if (adapterNamesOrDescriptions.Length < 1)
        {
            return [];
        }

        NetworkInterface[] netInterfaces = GetInterfacesByNameOrDescription(adapterNamesOrDescriptions);
        return GetInterfaceLuids(netInterfaces);
    }

    public static ulong[] GetInterfaceLuids(NetworkInterface[] netInterfaces)
    {
        return netInterfaces.Select(itf => itf.Id)
            .Select(Guid.Parse)
            .Select(ConvertInterfaceGuidToLuid)
            .ToArray();
    }

    public static NetworkInterfaceInfo[] TryGetInterfaceInfo(string[] adapterNamesOrDescriptions)
    {
        if (adapterNamesOrDescriptions.Length < 1)
        {
            return [];
        }

        NetworkInterface[] netInterfaces = GetInterfacesByNameOrDescription(adapterNamesOrDescriptions);
        return TryGetInterfaceInfo(netInterfaces);
    }

    public static NetworkInterfaceInfo[] TryGetInterfaceInfo(NetworkInterface[] netInterfaces)
    {
        if (netInterfaces.Length == 0)
        {
            return [];
        }

        return Array.ConvertAll(netInterfaces, TryGetInterfaceInfo);
    }

    private static NetworkInterface[] GetInterfacesByNameOrDescription(
        string[] adapterNamesOrDescriptions)
    {
        NetworkInterface[] allInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        // Matching is exact and case-sensitive. Because filtering runs over the interfaces, an
        // adapter that matches two entries still appears only once.
        return allInterfaces.Where(networkInterface =>
            adapterNamesOrDescriptions.Any(adapterName =>
                networkInterface.Name == adapterName || networkInterface.Description == adapterName)).ToArray();
    }

    private static NetworkInterfaceInfo TryGetInterfaceInfo(NetworkInterface netInterface)
    {
        // For example, an unparsable Id gives (Name, Description, null, null), and a failed
        // conversion gives (Name, Description, guid, null).
        if (!Guid.TryParse(netInterface.Id, out var guid))
        {
            return new(netInterface.Name, netInterface.Description, null, null);
        }

        if (PInvoke.ConvertInterfaceGuidToLuid(guid, out var luid) != 0)
        {
            return new(netInterface.Name, netInterface.Description, guid, null);
        }

        return new(netInterface.Name, netInterface.Description, guid, luid.Value);
    }

    private static ulong ConvertInterfaceGuidToLuid(Guid interfaceGuid)
    {
        var res = PInvoke.ConvertInterfaceGuidToLuid(interfaceGuid, out var luid);

        if (res != 0)
        {
            throw new Win32Exception((int)res);
        }

        return luid.Value;
    }
}
