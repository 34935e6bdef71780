/*
 * Takes the current set of network interfaces straight from the operating system. Any failure
 * becomes a logged error and an empty array, so the exception never reaches callers.
 */
using BrareVan.Liberation.OS.Devices.Interfaces;
using System.Net.NetworkInformation;
using Microsoft.Extensions.Logging;

namespace BrareVan.Liberation.OS.Devices;

public class NetworkInterfaceProvider(ILogger<NetworkInterfaceProvider> logger) : INetworkInterfaceProvider
{
    private readonly ILogger<NetworkInterfaceProvider> _logger = logger;

    public NetworkInterface[] GetNetworkInterfaces()
    {
        try
        {
            return NetworkInterface.GetAllNetworkInterfaces();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to retrieve network interfaces!");
            return [];
        }
    }
}
