/*
 * Wraps a route-removal check with a failure count, and passes exactly when the wrapped check
 * passes.
 */
namespace LorbeRel.Service.Route.RouteConfiguration.CheckData;

internal sealed record ConfiguredRoutesOnDisconnectedVpnCheckData(
    NoLorbeRelDefaultRoutesExistInRoutingTableCheckData RoutesRemovedCheckData,
    int CheckFailsCount)
{
    public bool CheckPassed => RoutesRemovedCheckData.CheckPassed;

    /// <summary>
    /// Static, so every instance shares the cap of 5.
    /// </summary>
    public static int MaxRetriesCount { get; } = 5;
}
