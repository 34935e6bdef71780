/*
 * Pairs the adapters chosen as main-adapter candidates with the full interface list they were
 * filtered from.
 */
using System.Net.NetworkInformation;

namespace BrareVan.Liberation.OS.Devices;

public struct MainAdapterInformation(NetworkInterface[] filteredInterfaces, NetworkInterface[] allNetworkInterfaces)
{
    public NetworkInterface[] FilteredInterfaces { get; } = filteredInterfaces;
    public NetworkInterface[] AllNetworkInterfaces { get; } = allNetworkInterfaces;
}
