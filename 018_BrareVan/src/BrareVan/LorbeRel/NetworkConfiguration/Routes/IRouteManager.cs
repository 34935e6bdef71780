/*
 * Contract for route changes keyed by destination. SetRoute returns the command Result, while
 * ClearRoute and RemoveCustomAppliedRoutes return a plain Task that carries no command outcome.
 */
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LorbeRel.NetworkConfiguration.Routes;

public interface IRouteManager
{
    Task<Result<CommandRunnerResult>> SetRoute(string destIp, string gatewayIp, string mask);

    Task<Result<CommandRunnerResult>> SetRoute(string destIp, string gatewayIp, string mask, string interfaceIdx);

    Task ClearRoute(string destIp);

    Task ClearRoute(string destIp, string gatewayIp, string mask);

    Task ClearRoute(string destIp, string gatewayIp, string mask, string interfaceIdx);

    Task RemoveCustomAppliedRoutes(string networkInterface);
}
