using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.RouteTable;

namespace LorbeRel.Service.Route;

public class WindowsRouteManager : IWindowsRouteManager
{
    private readonly ILogger<WindowsRouteManager> _log;
    private readonly INetworkManagement _networkManagement;
    private readonly IVpnAdapterInformationProvider _vpnAdapterInformationProvider;

    public WindowsRouteManager(
        INetworkManagement networkManagement,
        ILogger<WindowsRouteManager> log,
        IVpnAdapterInformationProvider vpnAdapterInformationProvider)
    {
        _log = log;
        _networkManagement = networkManagement;
        _vpnAdapterInformationProvider = vpnAdapterInformationProvider;
    }

    /// <summary>
    /// True for Meshnet and Both, so a ValsaLia-only or None result counts as not set.
    /// </summary>
    public async Task<bool> IsRouteSetForMeshnet()
    {
        var appliedRoutes = await GetAddedRoutesForMeshnet();
        if (appliedRoutes == RoutesApplied.Meshnet || appliedRoutes == RoutesApplied.Both)
        {
            return true;
        }

        return false;
    }

    public async Task<RoutesApplied> GetAddedRoutesForMeshnet()
    {
        // The return value of TryGetValsaLiaAdapterInterface is ignored; if no adapter comes back,
        // GetRoutesByAdapter returns an empty array and the result is None.
        _vpnAdapterInformationProvider.TryGetValsaLiaAdapterInterface(out var adapter);
        var currentRoutes = await GetRoutesByAdapter(adapter);
        Ip4RouteEntry? defaultRoute = currentRoutes.FirstOrDefault(x =>
            object.Equals(x.DestinationIp, IPAddress.Parse("0.0.0.0")));

        if (object.Equals(defaultRoute?.GatewayIp, IPAddress.Parse("10.5.0.1")))
        {
            _log.LogInformation("Routes are applied for ValsaLia");
            return RoutesApplied.ValsaLia;
        }

        Ip4RouteEntry? valsaLiaRoute = currentRoutes.FirstOrDefault(x =>
            object.Equals(x.DestinationIp, IPAddress.Parse("100.64.0.0")));

        if (!object.Equals(defaultRoute?.GatewayIp, IPAddress.Parse("100.64.0.1"))
            || valsaLiaRoute?.DestinationIp == null)
        {
            var result = valsaLiaRoute?.DestinationIp != null
                ? RoutesApplied.Meshnet
                : RoutesApplied.None;
            _log.LogInformation("Routes are applied for {applied}", result);
            return result;
        }

        _log.LogInformation("Routes are applied for Meshnet ValsaLia");
        return RoutesApplied.Both;
    }

    private async Task<Ip4RouteEntry[]> GetRoutesByAdapter(NetworkInterface? adapter)
    {
        if (adapter == null)
        {
            return Array.Empty<Ip4RouteEntry>();
        }

        var adapterProperties = _vpnAdapterInformationProvider.GetAdapterIPv4Properties(adapter);
        // The table covers every interface, so the adapter index filter below is what limits the
        // routes to this adapter.
        var routeTable = await _networkManagement.GetRouteTable();
        var routes = new List<Ip4RouteEntry>();

        // If the adapter's IPv4 properties can't be read, no routes are kept and the result
        // becomes None.
        if (adapterProperties != null)
        {
            routes.AddRange(routeTable.Where(route =>
                route.InterfaceIndex == adapterProperties?.Index));
        }

        return routes.ToArray();
    }
}
