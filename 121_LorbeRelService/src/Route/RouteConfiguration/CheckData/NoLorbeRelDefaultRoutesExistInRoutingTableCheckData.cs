using BrareVan.LorbeRel.NetworkConfiguration.RouteTable;

namespace LorbeRel.Service.Route.RouteConfiguration.CheckData;

/// <summary>
/// Holds the routes expected to be removed, all routes, and those left over. The check passes only
/// when UnremovedRoute is empty.
/// </summary>
internal sealed record NoLorbeRelDefaultRoutesExistInRoutingTableCheckData(
    Ip4RouteEntry[] ExpectedRemovedRoutes,
    Ip4RouteEntry[] AllRoutes,
    Ip4RouteEntry[] UnremovedRoute)
{
    public bool CheckPassed => UnremovedRoute.Length == 0;
}
