/*
 * Exposes the injected route manager unchanged through a read-only RouteManager property.
 */
using BrareVan.LorbeRel.NetworkConfiguration.Routes;

namespace BrareVan.LorbeRel.Connection.Telio.Routes;

public class TelioRouteManager : ITelioRouteManager
{
    public IRouteManager RouteManager { get; }

    public TelioRouteManager(IRouteManager routeManager)
    {
        RouteManager = routeManager;
    }
}
