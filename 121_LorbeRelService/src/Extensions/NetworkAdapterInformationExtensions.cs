/*
 * Converts adapter information into assigned-IP information that carries only the adapter's IPv4
 * address.
 */
using System;
using System.Net;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Models.NetworkAdapter;
namespace LorbeRel.Service.Extensions;

internal static class NetworkAdapterInformationExtensions
{
    public static AssignedIpInformation ConvertToAssignedIpInformation(this NetworkAdapterInformation networkAdapterInformation)
    {
        if (networkAdapterInformation.Ipv4Address == null)
        {
            // An adapter without an IPv4 address cannot be converted, so this throws instead of
            // returning partial data.
            throw new ArgumentNullException(nameof(networkAdapterInformation.Ipv4Address));
        }
        // IPv6 is always set to IPAddress.IPv6None; the adapter's own IPv6 data is not read.
        return new (networkAdapterInformation.Ipv4Address, IPAddress.IPv6None);
    }
}
