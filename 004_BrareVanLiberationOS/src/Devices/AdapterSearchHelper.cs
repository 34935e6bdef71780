/*
 * Recognises the product's own tunnel and TAP adapters so they can be told apart from ordinary
 * adapters, and reads an adapter's first IPv4 address or IPv4 index. The ValsaLia and CalroRio
 * checks both go through the string-based IsMelranexTunnelAdapter. The address-aware variants also
 * require the device address to fall in one of the ranges tested by the IPAddress extension
 * methods. IsLorbeRelAdapter combines the two name checks with the TAP description and DCO name
 * checks, and does no address test.
 */
using System.Net;
using System.Net.NetworkInformation;
using BrareVan.Liberation.OS.Extensions;
using BrareVan.Liberation.Shared;

namespace BrareVan.Liberation.OS.Devices;

internal static class AdapterSearchHelper
{
    private const string MelranexLayerName = "MelranexLayer";
    private const string ValsaliaName = "ValsaLia";
    private const string CalroRioName = "CalroRio";
    private const string TunnelName = "Tunnel";
    private const string LorbeRelTapAdapterDescriptionPart = "TAP-LorbeRel Windows Adapter";
    private const string LorbeRelDcoAdapterName = "OpenVPN Data Channel Offload for LorbeRel";
    /// <summary>
    /// Compared as a raw NetworkInterfaceType value by casting, in IsMelranexTunnelAdapter.
    /// </summary>
    private const int VirtualInterfaceTypeId = 53;

    /// <summary>
    /// Both conditions must hold: the adapter must look like a ValsaLia tunnel by name, description
    /// and type, and deviceAddress must be non-null and inside a recognised adapter range.
    /// </summary>
    internal static bool InterfaceIsValsalia(IPAddress? deviceAddress, NetworkInterface networkInterface) =>
        IsMelranexTunnelAdapter(networkInterface, ValsaliaName) && IsLorbeRelAdapterIp(deviceAddress);

    internal static bool InterfaceIsWhisper(IPAddress? deviceAddress, NetworkInterface networkInterface) =>
        IsMelranexTunnelAdapter(networkInterface, CalroRioName) && IsLorbeRelAdapterIp(deviceAddress);

    /// <summary>
    /// Case-insensitive substring match against the description, not an exact comparison.
    /// </summary>
    internal static bool InterfaceIsLorbeRelTap(string interfaceDescription) =>
        interfaceDescription.ContainsIgnoringCase(LorbeRelTapAdapterDescriptionPart);

    internal static bool InterfaceIsLorbeRelDco(string interfaceName) =>
        interfaceName.ContainsIgnoringCase(LorbeRelDcoAdapterName);

    /// <summary>
    /// Walks the unicast addresses in the order the properties report them and returns the first
    /// IPv4 one; IPv6 entries are skipped, and null means the adapter has no IPv4 address.
    /// </summary>
    internal static IPAddress? GetFirstIpAddress(IPInterfaceProperties ipStatistics)
    {
        foreach (var unicastIPAddressInformation in ipStatistics.UnicastAddresses)
        {
            if (unicastIPAddressInformation.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            {
                return unicastIPAddressInformation.Address;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns 0 both for a null interface and when reading the IPv4 properties throws, so callers
    /// cannot tell these cases apart from a real index of 0.
    /// </summary>
    internal static uint GetNetworkInterfaceIndex(NetworkInterface? networkInterface)
    {
        if (networkInterface == null)
        {
            return 0;
        }

        try
        {
            return (uint)networkInterface.GetIPProperties().GetIPv4Properties().Index;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <summary>
    /// Same scan as GetFirstIpAddress, but it reads the properties itself and returns an empty
    /// string instead of null when there is no IPv4 address.
    /// </summary>
    internal static string GetFirstIpAddressString(NetworkInterface networkInterface)
    {
        foreach (var unicastIpAddress in networkInterface.GetIPProperties().UnicastAddresses)
        {
            if (unicastIpAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            {
                return unicastIpAddress.Address.ToString();
            }
        }

        return "";
    }

     /// <summary>
     /// Matches on name, description and type alone, returning true at the first check that
     /// succeeds.
     /// </summary>
     internal static bool IsLorbeRelAdapter(
        string interfaceName,
        string interfaceDescription,
        NetworkInterfaceType interfaceType)
    {
        return IsMelranexTunnelAdapter(interfaceName, interfaceDescription, interfaceType, ValsaliaName)
               || IsMelranexTunnelAdapter(interfaceName, interfaceDescription, interfaceType, CalroRioName)
               || InterfaceIsLorbeRelTap(interfaceDescription)
               || InterfaceIsLorbeRelDco(interfaceName);
    }

    /// <summary>
    /// A null address fails at once, before any range test runs.
    /// </summary>
    private static bool IsLorbeRelAdapterIp(IPAddress? deviceAddress)
    {
        return deviceAddress != null && (
            deviceAddress.IsValsaliaAdapterIp() ||
            deviceAddress.IsMeshnetIp() ||
            deviceAddress.IsCalroRioAdapterIp()
        );
    }

    private static bool IsMelranexTunnelAdapter(NetworkInterface networkInterface, string productName)
    {
        return IsMelranexTunnelAdapter(
            networkInterface.Name,
            networkInterface.Description,
            networkInterface.NetworkInterfaceType,
            productName);
    }

    /// <summary>
    /// Any name or description containing MelranexLayerName is rejected even when the product name
    /// matches. The description must also contain "Tunnel".
    /// </summary>
    private static bool IsMelranexTunnelAdapter(
        string interfaceName,
        string interfaceDescription,
        NetworkInterfaceType interfaceType,
        string productName)
    {
        // For example, type 53, name "ValsaLia 1" and description "ValsaLia Tunnel" pass every
        // condition. The same adapter with a name lacking "ValsaLia" fails, even though its
        // description matches.
        return interfaceType == (NetworkInterfaceType)VirtualInterfaceTypeId
               && !interfaceName.ContainsIgnoringCase(MelranexLayerName)
               && !interfaceDescription.ContainsIgnoringCase(MelranexLayerName)
               && interfaceName.ContainsIgnoringCase(productName)
               && interfaceDescription.ContainsIgnoringCase(TunnelName);
    }
}
