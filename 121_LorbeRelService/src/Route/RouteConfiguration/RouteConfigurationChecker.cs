/*
 * Gathers the data behind the route-configuration log. It finds which interface carries the
 * default route and whether that is the VPN adapter, which expected VPN routes are missing while
 * connected, and whether VPN default routes remain after a disconnect. Each public check takes a
 * fresh route-table or default-route snapshot and wraps its inputs and results in a check-data
 * object for the log and analytics builders. Expected routes come from protocol extension methods
 * and depend on the IsCalroRioDefaultRouteNextHopOnLink flag. That flag is read from the options
 * monitor on every call, so a changed setting applies to the next check.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.RouteTable;
using BrareVan.LorbeRel.Network.Contracts;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Service.Route.RouteConfiguration.CheckData;
using Microsoft.Extensions.Options;

namespace LorbeRel.Service.Route.RouteConfiguration;

internal sealed class RouteConfigurationChecker : IRouteConfigurationChecker
{
    private readonly INetworkManagement _networkManagement;
    private readonly INetworkInterfaceUtils _networkInterfaceUtils;
    private readonly IDefaultRouteChecker _defaultRouteChecker;
    private readonly INetworkInterfaceFacade _networkInterfaceFacade;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;

    public RouteConfigurationChecker(
        INetworkManagement networkManagement,
        INetworkInterfaceUtils networkInterfaceUtils,
        IDefaultRouteChecker defaultRouteChecker,
        INetworkInterfaceFacade networkInterfaceFacade,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig)
    {
        _networkManagement = networkManagement;
        _networkInterfaceUtils = networkInterfaceUtils;
        _defaultRouteChecker = defaultRouteChecker;
        _networkInterfaceFacade = networkInterfaceFacade;
        _featureConfig = featureConfig;
    }

    public async Task<NetworkInterfaceChosenForDefaultRoutingOnConnectedVpnCheckData>
        CheckNetworkInterfaceChosenForDefaultRoutingOnConnectedVpn(VpnProtocol currentProtocol, CancellationToken ct)
    {
        var defaultRouteCheckData = await _defaultRouteChecker.CheckNetworkInterfaceIndexChosenForDefaultRouting(ct)
            .ConfigureAwait(false);
        // Result is a nullable interface index. When no default route was found, the interface
        // stays null instead of being looked up.
        var networkInterfaceForDefaultRouting = defaultRouteCheckData.Result.HasValue
            ? _networkInterfaceFacade.GetNetworkInterface((int)defaultRouteCheckData.Result.Value)
            : null;

        var matchingNetworkInterfaceForProtocol = _networkInterfaceUtils.GetNetworkInterfaceMatchingProtocolsUniCastAddress(currentProtocol);
        var vpnNetworkInterfaceProperties = _networkInterfaceUtils.GetNetworkInterfaceProperties(currentProtocol);

        // True only when both indices are known and equal. For example, a default route on index
        // 17 with the VPN adapter at 17 gives true, while an adapter at 12 gives false. A missing
        // default route or a missing VPN adapter also gives false.
        var chosenOnVpnConnected = defaultRouteCheckData.Result.HasValue &&
            vpnNetworkInterfaceProperties.HasValue &&
            defaultRouteCheckData.Result == vpnNetworkInterfaceProperties?.Index;

        return new NetworkInterfaceChosenForDefaultRoutingOnConnectedVpnCheckData(
            defaultRouteCheckData,
            networkInterfaceForDefaultRouting,
            matchingNetworkInterfaceForProtocol,
            vpnNetworkInterfaceProperties,
            chosenOnVpnConnected);
    }

    public async Task<NetworkInterfaceChosenForDefaultRoutingOnDisconnectedVpnCheckData>
        CheckNetworkInterfaceChosenForDefaultRoutingOnDisconnectedVpn(CancellationToken ct)
    {
        var defaultRouteCheckData = await _defaultRouteChecker.CheckNetworkInterfaceIndexChosenForDefaultRouting(ct)
            .ConfigureAwait(false);
        var networkInterfaceForDefaultRouting = defaultRouteCheckData.Result.HasValue
            ? _networkInterfaceFacade.GetNetworkInterface((int)defaultRouteCheckData.Result.Value)
            : null;

        return new NetworkInterfaceChosenForDefaultRoutingOnDisconnectedVpnCheckData(
            defaultRouteCheckData,
            networkInterfaceForDefaultRouting);
    }

    public async Task<ConfiguredRoutesOnConnectedVpnCheckData> CheckConfiguredRoutesOnConnectedVpnOnMeshnetOff(VpnProtocol currentProtocol)
    {
        var allRoutes = await _networkManagement.GetRouteTable().ConfigureAwait(false);
        // The mandatory routes differ by protocol and by the next-hop flag, so the list is rebuilt
        // on each call.
        var expectedRoutesForProtocol = currentProtocol
            .GetMandatoryRoutesForProtocolsNetworkInterfaceOnMeshnetOff(
                _featureConfig.CurrentValue.IsCalroRioDefaultRouteNextHopOnLink).ToArray();

        // A route counts as missing when RouteExistsInRoutingTable finds no match for it in this
        // single snapshot of the table.
        var missingRoutesForProtocol = expectedRoutesForProtocol.Where(
                expectedRoute => !RoutingConfigurationUtils.RouteExistsInRoutingTable(expectedRoute, allRoutes))
            .ToArray(); // Need to know the whole list immediately

        return new ConfiguredRoutesOnConnectedVpnCheckData(allRoutes, expectedRoutesForProtocol, missingRoutesForProtocol);
    }

    public async Task<ConfiguredRoutesOnDisconnectedVpnCheckData> CheckConfiguredRoutesOnDisconnectedVpnOnMeshnetOff(CancellationToken ct)
    {
        // Routes can linger after a disconnect, so the check is repeated until it passes or the
        // retry limit is reached.
        var maxRetries = ConfiguredRoutesOnDisconnectedVpnCheckData.MaxRetriesCount;
        var routeCheckDataAfterDisconnected = await CheckNoLorbeRelDefaultRoutesExistInRoutingTableOnMeshnetOff()
            .ConfigureAwait(false);

        // i is declared outside the loop because its final value, the number of re-checks made,
        // goes into the result. With a limit of 3, passing at once gives 0 and passing on the
        // second re-check gives 2. Never passing gives 3, together with the last failing data.
        var i = 0;
        for (; i < maxRetries; ++i)
        {
            if (routeCheckDataAfterDisconnected.CheckPassed)
            {
                break; // early exit condition, avoiding checks after they pass, primarily in the happy-path
            }

            // Waits 100 ms between attempts, so the total wait is at most the limit times 100 ms.
            // Cancelling ct ends the wait with an exception that propagates to the caller.
            await Task.Delay(100, ct).ConfigureAwait(false);
            routeCheckDataAfterDisconnected =
                await CheckNoLorbeRelDefaultRoutesExistInRoutingTableOnMeshnetOff().ConfigureAwait(false);
        }

        return new ConfiguredRoutesOnDisconnectedVpnCheckData(routeCheckDataAfterDisconnected, i);
    }

    private async Task<NoLorbeRelDefaultRoutesExistInRoutingTableCheckData>
        CheckNoLorbeRelDefaultRoutesExistInRoutingTableOnMeshnetOff()
    {
        var allRoutes = await _networkManagement.GetRouteTable().ConfigureAwait(false);
        // Every VpnProtocol value, Unknown included, contributes its default routes, so the check
        // does not depend on which protocol was last used. Distinct keeps a route shared by
        // several protocols only once.
        var expectedInvalidVpnRoutesAfterDisconnection =
            Enum.GetValues<VpnProtocol>()
                .SelectMany(x => x.GetDefaultRoutesOnMeshnetOff(
                    _featureConfig.CurrentValue.IsCalroRioDefaultRouteNextHopOnLink))
                .Distinct()
                .ToArray();
        // These are the VPN default routes still present in this snapshot of the table.
        var currentlyExistingDefaultRoutesMatchingVpnDataExpectation = expectedInvalidVpnRoutesAfterDisconnection
            .Where(expectedRoute => RoutingConfigurationUtils.RouteExistsInRoutingTable(expectedRoute, allRoutes))
            .ToArray(); // Need to know the whole list immediately
        return new NoLorbeRelDefaultRoutesExistInRoutingTableCheckData(expectedInvalidVpnRoutesAfterDisconnection,
            allRoutes, currentlyExistingDefaultRoutesMatchingVpnDataExpectation);
    }
}
