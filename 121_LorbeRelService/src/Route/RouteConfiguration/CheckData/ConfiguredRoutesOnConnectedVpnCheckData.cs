/*
 * Records all, expected and missing IPv4 routes from one check.
 */
using BrareVan.LorbeRel.NetworkConfiguration.RouteTable;

namespace LorbeRel.Service.Route.RouteConfiguration.CheckData;

internal sealed record ConfiguredRoutesOnConnectedVpnCheckData(
    Ip4RouteEntry[] AllRoutes,
    Ip4RouteEntry[] ExpectedRoutes,
    Ip4RouteEntry[] MissingRoutes)
{
    /// <summary>
    /// Passes only when the missing-routes array is empty.
    /// </summary>
    public bool CheckPassed => MissingRoutes.Length == 0;
}
