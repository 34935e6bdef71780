/*
 * Supplies the current set of network interfaces as an array.
 */
using System.Net.NetworkInformation;

namespace BrareVan.Liberation.OS.Devices.Interfaces;
public interface INetworkInterfaceProvider
{
    NetworkInterface[] GetNetworkInterfaces();
}
