/*
 * Picks the adapter that carries the machine's default IPv4 traffic. GetMainNetworkInterface
 * filters the repository's current interfaces down to those with a gateway, a non-link-local IPv4
 * address and no product tunnel identity. GetLowestMetricNetworkInterface then chooses among a
 * given list by adding each default route's metric to its interface's metric and keeping the
 * smallest sum.
 */
using BrareVan.Liberation.OS.Devices.Interfaces;
using Vanara.PInvoke;

using System.Net.NetworkInformation;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.Extensions;

namespace BrareVan.Liberation.OS.Devices;

public class MainAdapterInformationProvider(
    ILogger<MainAdapterInformationProvider> log,
    INetworkInterfaceRepository networkAdapterRepository) : IMainAdapterInformationProvider
{
    private readonly ILogger _log = log;
    private readonly INetworkInterfaceRepository _networkAdapterRepository = networkAdapterRepository;

    public MainAdapterInformation GetMainNetworkInterface()
    {
        try
        {
            var interfaces = _networkAdapterRepository.NetworkInterfaces.ToArray();

            // Up interfaces are tried first. Only when none of them qualifies are interfaces in
            // any operational state considered, so a down adapter can still be returned.
            var networkInterfacesWithGateway = interfaces.Where(netInterface => netInterface.OperationalStatus == OperationalStatus.Up).Where(VerifyMainAdapterInformation).ToArray();

            if (networkInterfacesWithGateway.Length == 0)
            {
                networkInterfacesWithGateway = interfaces.Where(VerifyMainAdapterInformation).ToArray();
            }

            return new MainAdapterInformation(networkInterfacesWithGateway, interfaces);
        }
        catch (Exception e)
        {
            // Any failure is logged and turned into two empty arrays rather than thrown.
            _log.LogError(e, "Error while getting interfaces");
            return new MainAdapterInformation([], []);
        }
    }

    public NetworkInterface GetLowestMetricNetworkInterface(NetworkInterface[] interfaces)
    {
        interfaces = PreFilterInterfaces(interfaces);

        // Keyed by IPv4 interface index, so every interface in the list needs a distinct index or
        // ToDictionary throws.
        var interfaceMetrics = interfaces.ToDictionary(x => x.GetIPProperties().GetIPv4Properties().Index, x => GetInterfaceMetric((uint)x.GetIPProperties().GetIPv4Properties().Index));

        var forwardingRows = RoutingTableParsingHelper.GetDefaultForwardingRows(interfaces.Select(x => x.GetIPProperties().GetIPv4Properties().Index).ToArray());

        NetworkInterface? defaultInterfaceTable = null;
        var minMetric = uint.MaxValue;
        foreach (var ipForwardRow in forwardingRows)
        {
            // The effective cost is route metric plus interface metric. For example, a route of 25
            // on an interface of 10 (35) beats a route of 0 on an interface of 50 (50), and the
            // strict comparison keeps the earlier row on a tie.
            var totalMetric = ipForwardRow.Metric + interfaceMetrics[(int)ipForwardRow.InterfaceIndex];
            if (totalMetric < minMetric)
            {
                minMetric = totalMetric;
                defaultInterfaceTable = interfaces.First(x => x.GetIPProperties().GetIPv4Properties().Index == ipForwardRow.InterfaceIndex);
            }
        }

        // If no default route matched, the first pre-filtered interface is returned instead.
        return defaultInterfaceTable ?? interfaces.FirstOrDefault()!;
    }

    private static uint GetInterfaceMetric(uint index)
    {
        // Index and address family form the lookup key, and GetIpInterfaceEntry fills in the rest
        // of the row, including Metric.
        var row = new Windows.Win32.NetworkManagement.IpHelper.MIB_IPINTERFACE_ROW()
        {
            InterfaceIndex = index,
            Family = Windows.Win32.Networking.WinSock.ADDRESS_FAMILY.AF_INET,
        };

        Windows.Win32.PInvoke.GetIpInterfaceEntry(ref row);

        return row.Metric;
    }

    private static NetworkInterface[] PreFilterInterfaces(NetworkInterface[] interfaces)
    {
        // Narrows the list to Up interfaces when at least one exists, and otherwise keeps the
        // whole list.
        if (interfaces.Any(it => it.OperationalStatus == OperationalStatus.Up))
        {
            return interfaces.Where(it => it.OperationalStatus == OperationalStatus.Up).ToArray();
        }

        return interfaces;
    }

    private static bool VerifyMainAdapterInformation(NetworkInterface networkInterface)
    {
        var ipInterfaceProperties = networkInterface.GetIPProperties();

        // An interface with no gateway address cannot carry the default route, so it is rejected
        // before its address is examined.
        if (ipInterfaceProperties.GatewayAddresses.FirstOrDefault() == null)
        {
            return false;
        }

        var interfaceIpAddress = AdapterSearchHelper.GetFirstIpAddress(ipInterfaceProperties);
        if (interfaceIpAddress is null || interfaceIpAddress.IsLinkLocalIp())
        {
            return false;
        }

        return !AdapterSearchHelper.InterfaceIsValsalia(interfaceIpAddress, networkInterface)
               && !AdapterSearchHelper.InterfaceIsWhisper(interfaceIpAddress, networkInterface);
    }
}
