/*
 * Finds particular adapters in the interface list held by INetworkInterfaceRepository. Each TryGet
 * method keeps only interfaces whose OperationalStatus is Up and returns the first one that passes
 * its private Verify predicate. Every predicate first requires a first IP address from
 * AdapterSearchHelper, then applies one helper check by IP and interface, by Description or by
 * Name. The list is read at call time, and this class never calls UpdateCurrentNetworkInterfaces,
 * so results follow whatever the repository currently holds.
 */
using System.Linq;
using System.Net.NetworkInformation;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.Liberation.OS.Extensions;

namespace BrareVan.Liberation.OS.Devices;

public class VpnAdapterInformationProvider : IVpnAdapterInformationProvider
{
    private readonly INetworkInterfaceRepository _networkAdapterRepository;
    
    public VpnAdapterInformationProvider(INetworkInterfaceRepository networkAdapterRepository)
    {
        _networkAdapterRepository = networkAdapterRepository;
    }
    
    /// <summary>
    /// When nothing matches, FirstOrDefault yields null, so the out value is null and the method
    /// returns false; the other TryGet methods behave the same way.
    /// </summary>
    public bool TryGetValsaLiaAdapterInterface(out NetworkInterface valsaLiaInterface)
    {
        valsaLiaInterface = _networkAdapterRepository.NetworkInterfaces
            .Where(netInterface => netInterface.OperationalStatus == OperationalStatus.Up)
            .FirstOrDefault(VerifyValsaliaAdapterInformation);

        return valsaLiaInterface is not null;
    }

    public bool TryGetCalroRioAdapterInterface(out NetworkInterface whisperInterface)
    {
        whisperInterface = _networkAdapterRepository.NetworkInterfaces
            .Where(netInterface => netInterface.OperationalStatus == OperationalStatus.Up)
            .FirstOrDefault(VerifyCalroRioAdapterInformation);

        return whisperInterface is not null;
    }

    public bool TryGetLorbeRelTapAdapterInterface(out NetworkInterface tapInterface)
    {
        tapInterface = _networkAdapterRepository.NetworkInterfaces
            .Where(netInterface => netInterface.OperationalStatus == OperationalStatus.Up)
            .FirstOrDefault(VerifyLorbeRelTapAdapterInformation);

        return tapInterface is not null;
    }

    public bool TryGetLorbeRelDcoAdapterInterface(out NetworkInterface dcoInterface)
    {
        dcoInterface = _networkAdapterRepository.NetworkInterfaces
                .Where(netInterface => netInterface.OperationalStatus == OperationalStatus.Up)
                .FirstOrDefault(VerifyLorbeRelDcoAdapterInformation);

        return dcoInterface is not null;
    }

    /// <summary>
    /// Returns null when the adapter has no IPv4 entry. The interface index is looked up either
    /// way, before that check.
    /// </summary>
    public IPv4AdapterProperties? GetAdapterIPv4Properties(NetworkInterface adapter)
    {
        var userModeIp = adapter.GetIPProperties().GetFirstIPv4Info();
        var adapterIndex = AdapterSearchHelper.GetNetworkInterfaceIndex(adapter);
        if (userModeIp != null)
        {
            return new IPv4AdapterProperties(userModeIp.Address, userModeIp.IPv4Mask, adapterIndex);
        }
        return null;
    }

    /// <summary>
    /// Unlike the TryGet methods, this does not filter on OperationalStatus, so an adapter that is
    /// down still counts. The match is an exact string comparison against each adapter's first IP
    /// address.
    /// </summary>
    public bool FindValsaliaAdapterWithSpecifiedIP(string peerIpAddress)
    {
        return _networkAdapterRepository.NetworkInterfaces
            .Where(VerifyValsaliaAdapterInformation)
            .Select(AdapterSearchHelper.GetFirstIpAddressString)
            .Any(ipAddress => ipAddress == peerIpAddress);
    }

    private bool VerifyValsaliaAdapterInformation(NetworkInterface networkInterface)
    {
        var networkInterfaceIp = AdapterSearchHelper.GetFirstIpAddress(networkInterface.GetIPProperties());
        // The && short-circuits, so the helper check never receives a null address.
        return networkInterfaceIp != null && AdapterSearchHelper.InterfaceIsValsalia(networkInterfaceIp, networkInterface);
    }

    private bool VerifyCalroRioAdapterInformation(NetworkInterface networkInterface)
    {
        var networkInterfaceIp = AdapterSearchHelper.GetFirstIpAddress(networkInterface.GetIPProperties());
        return networkInterfaceIp != null && AdapterSearchHelper.InterfaceIsWhisper(networkInterfaceIp, networkInterface);
    }

    private bool VerifyLorbeRelTapAdapterInformation(NetworkInterface networkInterface)
    {
        // Here the IP only needs to exist, and the adapter is recognised by its Description text;
        // the Dco check below uses Name instead.
        return AdapterSearchHelper.GetFirstIpAddress(networkInterface.GetIPProperties()) != null
            && AdapterSearchHelper.InterfaceIsLorbeRelTap(networkInterface.Description);
    }

    private bool VerifyLorbeRelDcoAdapterInformation(NetworkInterface networkInterface)
    {
        return AdapterSearchHelper.GetFirstIpAddress(networkInterface.GetIPProperties()) != null
            && AdapterSearchHelper.InterfaceIsLorbeRelDco(networkInterface.Name);
    }
}
