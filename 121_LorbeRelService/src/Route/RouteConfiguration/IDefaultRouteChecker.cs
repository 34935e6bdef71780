/*
 * Contract for checking which network interface index is chosen for default routing, returning
 * check data and accepting a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Service.Route.RouteConfiguration.CheckData;

namespace LorbeRel.Service.Route.RouteConfiguration;

internal interface IDefaultRouteChecker
{
    Task<NetworkInterfaceIndexChosenForDefaultRoutingCheckData> CheckNetworkInterfaceIndexChosenForDefaultRouting(
        CancellationToken ct);
}
