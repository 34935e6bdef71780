using BrareVan.LorbeRel.NetworkConfiguration.Routes;

using BrareVan.LorbeRel.Connection.Telio.Routes;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Routes;

/// <summary>
/// A route manager that is a wrapper for telio code.
/// </summary>
public class TelioRouteManager : ITelioRouteManager
{
    /// <summary>
    /// Exposes the wrapped manager unchanged; this class adds no behavior of its own.
    /// </summary>
    public IRouteManager RouteManager { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="TelioRouteManager"/> class.
    /// </summary>
    public TelioRouteManager(IRouteManager routeManager)
    {
        RouteManager = routeManager;
    }
}
