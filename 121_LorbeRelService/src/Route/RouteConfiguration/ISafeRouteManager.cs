/*
 * Contract for adding an IPv4 route on a given interface index, waiting up to a timeout for the
 * add event, and wrapping the command result.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.NetworkConfiguration.RouteTable;

namespace LorbeRel.Service.Route.RouteConfiguration;

internal interface ISafeRouteManager
{
    Task<Result<CommandRunnerResult>> AddRoute(
        Ip4RouteEntry routeToAdd,
        uint networkInterfaceIndex,
        TimeSpan timeoutForListeningToAddEvent);
}
