/*
 * Adds an IPv4 route and waits until the route is really in place, either seen in the route table
 * or reported by a matching route-added notification. AddRoute puts a PendingRouteChange in a
 * shared list before it runs the set-route command. Handle, called for each route change event,
 * completes and removes every entry whose destination and interface index match an addition. Both
 * methods change the list under the same lock object, and AddRoute removes its own entry in a
 * finally block.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.NetworkConfiguration.Routes;
using BrareVan.LorbeRel.NetworkConfiguration.RouteTable;
using LorbeRel.Service.Route.RouteConfiguration.Models;
using LorbeRel.Shared;
using Polly;
using Polly.Retry;
using static Vanara.PInvoke.IpHlpApi;

namespace LorbeRel.Service.Route.RouteConfiguration;

/// <summary>
/// When adding and removing routes, subscribes and waits for the actual route event.
/// </summary>
internal sealed class SafeRouteManager : ISafeRouteManager, IEventHandler<RouteConfigurationForIPv4Changed>
{
    private readonly INetworkManagement _networkManagement;
    private readonly IRouteManager _routeManager;
    private readonly AsyncRetryPolicy<Result<CommandRunnerResult>> _addRouteRetryPolicy;

    private readonly object _pendingRoutesListLock;
    /// <summary>
    /// AddRoute adds and removes entries and Handle completes them, with each change made under
    /// _pendingRoutesListLock.
    /// </summary>
    private readonly List<PendingRouteChange> _pendingRoutes;

    public SafeRouteManager(INetworkManagement networkManagement, IRouteManager routeManager)
    {
        _networkManagement = networkManagement;
        _routeManager = routeManager;
        // A failed result is retried up to 5 times, one second apart, so the command runs at most
        // 6 times. The last result is returned whether or not it succeeded.
        _addRouteRetryPolicy = Policy.HandleResult<Result<CommandRunnerResult>>(x => !x.IsSuccess)
                                         .WaitAndRetryAsync(5, _ => TimeSpan.FromSeconds(1));

        _pendingRoutesListLock = new object();
        _pendingRoutes = [];
    }

    //We subscribe to this event in order to properly do the "acknowledgement" of an actual add/remove route operation
    public Task Handle(RouteConfigurationForIPv4Changed notification, CancellationToken ct)
    {
        //short circuit if there is nothing to do
        if (_pendingRoutes.Count <= 0 || notification.UpdateType != MIB_NOTIFICATION_TYPE.MibAddInstance)
        {
            // Only an addition can finish a pending add, so any other notification type returns at
            // once.
            return Task.CompletedTask;
        }

        lock (_pendingRoutesListLock)
        {
            // ToArray collects the matches before the loop below removes items from the list,
            // which a live Where enumeration would not allow.
            var pendingRoutesThatWereFinished = _pendingRoutes
                .Where(pendingRoute => pendingRoute.RouteTarget.DestinationEquals(notification.UpdatedRouteDestination)
                                       && notification.UpdatedRouteInterfaceIndex == pendingRoute.InterfaceIndex)
                .ToArray();

            pendingRoutesThatWereFinished.ForEach(p =>
            {
                _pendingRoutes.Remove(p);
                // Wakes the AddRoute call waiting on this entry. Each entry is removed under the
                // lock, so it is completed at most once.
                p.RouteChangedTask.SetResult();
            });
        }

        return Task.CompletedTask;
    }

    public async Task<Result<CommandRunnerResult>> AddRoute(Ip4RouteEntry routeToAdd, uint networkInterfaceIndex, TimeSpan timeoutForListeningToAddEvent)
    {
        // Starts as an empty success, which is the result when the route already exists.
        var commandResult = CommandRunnerResult.Empty.OkResult();
        var pendingRoute = new PendingRouteChange(routeToAdd, networkInterfaceIndex, new TaskCompletionSource());
        try
        {
            var currentRouteTable = await _networkManagement.GetRouteTable().ConfigureAwait(false);
            if (routeToAdd.RouteExistsInRoutingTable(currentRouteTable))
            {
                return commandResult; //it already exists, nothing to do.
            }

            // The entry is registered before the command runs, so an add notification that arrives
            // during the command is not missed.
            lock (_pendingRoutesListLock)
            {
                _pendingRoutes.Add(pendingRoute);
            }

            // A failure left after all retries is returned as is, and the finally block still
            // removes the entry.
            commandResult = await ExecuteSetRouteCommand(routeToAdd, networkInterfaceIndex)
                                .ConfigureAwait(false);
            if (!commandResult.IsSuccess)
            {
                return commandResult;
            }

            //safety measure in case the event handler lost the race
            currentRouteTable = await _networkManagement.GetRouteTable().ConfigureAwait(false);
            if (routeToAdd.RouteExistsInRoutingTable(currentRouteTable))
            {
                return commandResult;
            }

            // Returns at once if Handle has already completed the task. Otherwise it throws
            // TimeoutException when no matching notification arrives in time.
            await pendingRoute.RouteChangedTask.Task.WaitAsync(timeoutForListeningToAddEvent);
        }
        finally
        {
            // Runs on every exit, including early returns and exceptions, so Handle never matches
            // a stale entry. Remove returns false if Handle already took the entry out.
            lock (_pendingRoutesListLock)
            {
                _pendingRoutes.Remove(pendingRoute);
            }
        }

        return commandResult;
    }

    private Task<Result<CommandRunnerResult>> ExecuteSetRouteCommand(Ip4RouteEntry routeToAdd, uint networkInterfaceIndex)
    {
        // Addresses, mask and interface index are passed as strings. With CancellationToken.None,
        // nothing can cut the retries short.
        return _addRouteRetryPolicy.ExecuteAsync(_ => _routeManager.SetRoute(
            routeToAdd.DestinationIp.ToString(),
            routeToAdd.GatewayIp.ToString(),
            routeToAdd.SubnetMask.ToString(),
            networkInterfaceIndex.ToString()),
            CancellationToken.None
        );
    }
}
