using System.Net.NetworkInformation;

namespace BrareVan.Liberation.OS.Devices;

/// <summary>
/// Matches by name, description and type only, with no address check unlike InterfaceIsValsalia.
/// </summary>
public static class LorbeRelAdapterIdentifier
{
    public static bool IsLorbeRelAdapter(NetworkInterface networkInterface)
    {
        return AdapterSearchHelper.IsLorbeRelAdapter(networkInterface.Name,
            networkInterface.Description, networkInterface.NetworkInterfaceType);
    }

    public static bool IsLorbeRelAdapter(string interfaceName, string interfaceDescription,
        NetworkInterfaceType interfaceType)
    {
        return AdapterSearchHelper.IsLorbeRelAdapter(interfaceName, interfaceDescription, interfaceType);
    }
}
