using System.Net.NetworkInformation;

namespace BrareVan.Liberation.OS.Devices.Interfaces;

/// <summary>
/// Chooses the physical adapter that carries normal traffic.
/// </summary>
public interface IMainAdapterInformationProvider
{
    /// <summary>
    /// Gets network interface by Windows source IP address
    /// and subnet mask (taken from ipconfig /all info).
    /// </summary>
    /// <returns>User mode network interface</returns>
    MainAdapterInformation GetMainNetworkInterface();

    /// <summary>
    /// Returns the network interface from <paramref name="interfaces"/> which is used for internet communication by default.
    /// That is, the interface with the lowest metric. 
    /// </summary>
    NetworkInterface? GetLowestMetricNetworkInterface(NetworkInterface[] interfaces);
}
