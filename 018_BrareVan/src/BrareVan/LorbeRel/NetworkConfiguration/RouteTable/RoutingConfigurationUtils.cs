/*
 * Checks whether any table entry matches the expected route's destination, mask and gateway; an
 * empty table yields false.
 */
using System.Linq;

namespace BrareVan.LorbeRel.NetworkConfiguration.RouteTable;

public static class RoutingConfigurationUtils
{
    public static bool RouteExistsInRoutingTable(
        this Ip4RouteEntry expectedRoute,
        Ip4RouteEntry[] routingTable)
        => routingTable.Any(
            routeInTable => expectedRoute.TargetsEquals(routeInTable));
}
