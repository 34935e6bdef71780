/*
 * Exposes a single read-only IRouteManager instance.
 */
using BrareVan.LorbeRel.NetworkConfiguration.Routes;

namespace BrareVan.LorbeRel.Connection.Telio.Routes;

public interface ITelioRouteManager
{
    IRouteManager RouteManager { get; }
}
