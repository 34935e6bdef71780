using BrareVan.LorbeRel.NetworkConfiguration.RouteTable;

namespace LorbeRel.Service.Route.RouteConfiguration.Models;

/// <summary>
/// Helper class for Mediatr listeners to attach their continuation to when they receive the appropriate route event.
/// </summary>
internal readonly record struct PendingRouteChange(
    Ip4RouteEntry RouteTarget,
    uint InterfaceIndex,
    TaskCompletionSource RouteChangedTask);
