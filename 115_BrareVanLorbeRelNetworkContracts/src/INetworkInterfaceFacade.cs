using System.Net.NetworkInformation;

namespace BrareVan.LorbeRel.Network.Contracts;

/// <summary>
/// Wraps interface lookups so callers can be given a substitute in tests.
/// </summary>
public interface INetworkInterfaceFacade
{
    /// <summary>
    /// Gets the instance of NetworkInterface object specified by index.
    /// </summary>
    /// <param name="index">Value specifying the interface index to search for. The index should start from 1.</param>
    /// <returns>Returns network interface object.</returns>
    NetworkInterface GetNetworkInterface(int index);

    /// <summary>
    /// Returns array of all network interfaces.
    /// </summary>
    /// <returns>Array of all network interfaces supported.</returns>
    NetworkInterface[] GetAllNetworkInterfaces();
}
