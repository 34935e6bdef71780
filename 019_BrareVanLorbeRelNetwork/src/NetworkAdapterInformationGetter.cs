/*
 * Builds a NetworkAdapterInformation from a NetworkInterface: its name, description, type and
 * status, its IPv4 address and mask, the network address derived by masking, and, on Windows, the
 * adapter Guid.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;

namespace BrareVan.LorbeRel.Network;

internal class NetworkAdapterInformationGetter : INetworkAdapterInformationGetter
{
    public NetworkAdapterInformation GetNetworkAdapterInformation(NetworkInterface networkInterface)
    {
        IPAddress? addr = null;
        IPAddress? mask = null;
        IPAddress? net = null;

        // If the interface has several IPv4 unicast addresses, the last one enumerated wins. With
        // none, address, mask and network all stay null.
        foreach (var unicastIPAddressInformation in networkInterface.GetIPProperties().UnicastAddresses)
        {
            var ipAddr = unicastIPAddressInformation.Address;
            // Parsing the text form through CheckHostName keeps only IPv4 addresses and skips IPv6
            // ones.
            if (Uri.CheckHostName(ipAddr.ToString()) == UriHostNameType.IPv4)
            {
                addr = ipAddr;
                mask = unicastIPAddressInformation.IPv4Mask;
                net = Network(addr, mask);
            }
        }

        return new NetworkAdapterInformation(
            networkInterface.Name,
            networkInterface.Description,
            addr,
            mask,
            net,
            networkInterface.NetworkInterfaceType,
            networkInterface.OperationalStatus,
            // The id is the adapter GUID on Windows only; elsewhere it is the interface name.
            OperatingSystem.IsWindows() ? new Guid(networkInterface.Id) : Guid.Empty);
    }

    private static IPAddress Network(IPAddress ipAddress, IPAddress mask)
    {
        var ipAddressBytes = ipAddress.GetAddressBytes();
        var maskBytes = mask.GetAddressBytes();

        var netBytes = new byte[ipAddressBytes.Length];
        for (var i = 0; i < ipAddressBytes.Length; ++i)
        {
            netBytes[i] = (byte)(ipAddressBytes[i] & maskBytes[i]);
        }

        return new IPAddress(netBytes);
    }
}
