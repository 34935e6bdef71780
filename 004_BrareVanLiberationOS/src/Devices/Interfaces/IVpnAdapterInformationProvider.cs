/*
 * Finds specific adapters among the network interfaces through try-pattern lookups. It also reads
 * an adapter's first IPv4 address, mask and index, and checks whether a Valsalia adapter holds a
 * given IP.
 */
using BrareVan.Liberation.OS.Devices;
using System.Net.NetworkInformation;

namespace BrareVan.Liberation.OS.Devices.Interfaces;

public interface IVpnAdapterInformationProvider
{
    bool TryGetValsaLiaAdapterInterface(out NetworkInterface valsaLiaInterface);

    bool TryGetCalroRioAdapterInterface(out NetworkInterface whisperInterface);

    bool TryGetLorbeRelTapAdapterInterface(out NetworkInterface tapInterface);

    bool TryGetLorbeRelDcoAdapterInterface(out NetworkInterface dcoInterface);

    IPv4AdapterProperties? GetAdapterIPv4Properties(NetworkInterface adapter);

    bool FindValsaliaAdapterWithSpecifiedIP(string peerIpAddress);
}
