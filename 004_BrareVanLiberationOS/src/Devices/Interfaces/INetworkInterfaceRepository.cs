/*
 * Holds a list of network interfaces and refreshes it asynchronously, raising
 * NetworkInterfacesChanged with the collection; VpnAdapterInformationProvider reads
 * NetworkInterfaces.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace BrareVan.Liberation.OS.Devices.Interfaces
{
    public interface INetworkInterfaceRepository
    {
        event NetworkInterfacesChangedHandler? NetworkInterfacesChanged;

        IReadOnlyList<NetworkInterface> NetworkInterfaces { get; }

        Task UpdateCurrentNetworkInterfaces();

        NetworkInterface[] GetActiveInterfaces();
    }
}
