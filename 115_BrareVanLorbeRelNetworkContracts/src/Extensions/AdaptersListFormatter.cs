/*
 * Turns an array of network interfaces into a text report with one line per interface, which the
 * adapter exceptions store in their Data. For each interface it reads the IP properties once and
 * takes the first unicast address, preferring IPv4 over IPv6. It masks any address that is neither
 * private nor link-local, then appends the description, operational status and first gateway.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace BrareVan.LorbeRel.Network.Contracts.Extensions;

using BrareVan.LorbeRel.NetworkConfiguration.Utilities;
using System.Linq;
using System.Text;

internal static class AdaptersListFormatter
{
    public static string FormatAdaptersList(this NetworkInterface[]? networkInterfaces)
    {
        // A null array yields an empty string, so callers can pass a possibly missing list
        // directly.
        if (networkInterfaces == null)
        {
            return string.Empty;
        }

        var stringBuilder = new StringBuilder();
        foreach (var networkInterface in networkInterfaces)
        {
            var ipProperties = networkInterface.GetIPProperties();
            var ipAddressName = FormatIpAddressName(GetFirstIpAddress(ipProperties));

            // A missing gateway prints as an empty field because of the null-conditional access.
            stringBuilder.AppendLine(
                $"Description: {networkInterface.Description}, Status: {networkInterface.OperationalStatus.ToString()}, Gateway: {ipProperties.GatewayAddresses.FirstOrDefault()?.Address}, IPAddress: {ipAddressName};");
        }

        return stringBuilder.ToString();
    }

    private static string FormatIpAddressName(IPAddress? ipAddress)
    {
        if (ipAddress == null)
        {
            return "IpAddress is null";
        }

        // Public addresses are replaced by a fixed text, so the report never shows them.
        if (ipAddress.IsPrivateIp() == false && ipAddress.IsLinkLocalIp() == false)
        {
            return "Not a private IP";
        }

        return ipAddress.ToString();
    }

    private static IPAddress? GetFirstIpAddress(IPInterfaceProperties ipStatistics)
    {
        var result =
            ipStatistics.UnicastAddresses.FirstOrDefault(x =>
                x.Address.AddressFamily == AddressFamily.InterNetwork)
            ?.Address;
        if (result != null)
        {
            return result;
        }

        result = ipStatistics.UnicastAddresses.FirstOrDefault(x =>
                x.Address.AddressFamily == AddressFamily.InterNetworkV6)
            ?.Address;
        return result;
    }
}
