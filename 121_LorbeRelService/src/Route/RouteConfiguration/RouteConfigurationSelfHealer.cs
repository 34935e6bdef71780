/*
 * Repairs the IPv4 routes a connected VPN protocol needs, driven by in-process events. A
 * network-state event for a connected VPN with a new protocol stops and discards any previous
 * state, starts a fresh RouteConfigurationSelfHealerState for that protocol and runs a first heal.
 * Later route-change events heal again, narrowed to the changed destination. Each heal runs under
 * the state's lock and asks the checker for missing routes. If configuration or the A/B test
 * allows, it re-adds them on the VPN interface through the safe route manager and records outcomes
 * in the state's histories and analytics. _runningState is the only mutable field and is shared by
 * every handler and public method.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Liberation.OS.Devices;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.AbTesting;
using BrareVan.LorbeRel.AbTesting.Models;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Events;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using LorbeRel.Service.Contracts.Interfaces.Route;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Service.Route.RouteConfiguration.Models;

namespace LorbeRel.Service.Route.RouteConfiguration;

internal sealed class RouteConfigurationSelfHealer :
    IRouteConfigurationSelfHealer,
    IEventHandler<RouteConfigurationForIPv4Changed>,
    IEventHandler<OnNetworkStateChanged>,
    IEventHandler<MeshnetStateEvent>,
    IDisposable
{
    /// <summary>
    /// Read through CurrentValue on every use, so toggling the self healer or its permission to
    /// change routes takes effect on the next event without recreating this object.
    /// </summary>
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    /// <summary>
    /// Supplies the route reapply A/B test switch and group, which take precedence over the feature
    /// flag in IsAllowedToChangeRoutes while the test is enabled.
    /// </summary>
    private readonly IOptionsMonitor<AbTestsFeatureConfig> _abTestsFeatureConfig;
    private readonly ILogger<RouteConfigurationSelfHealer> _logger;
    private readonly IRouteConfigurationChecker _routeConfigurationChecker;
    private readonly INetworkInterfaceUtils _networkInterfaceUtils;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly ISafeRouteManager _safeRouteManager;
    /// <summary>
    /// 60 seconds; bounds both the lock wait during a heal and the stop wait when the protocol
    /// changes.
    /// </summary>
    private readonly TimeSpan _waitTimeoutForEventHandling;

    private const string AbGroupAnalyticsKey = "RouteReapplyAbGroup";
    /// <summary>
    /// Null until TryStart succeeds and again after TryStop with andReset. It holds one protocol at
    /// a time, so TryStart for another protocol is refused until a reset.
    /// </summary>
    private RouteConfigurationSelfHealerState? _runningState;

    public RouteConfigurationSelfHealer(
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        IOptionsMonitor<AbTestsFeatureConfig> abTestsFeatureConfig,
        ILogger<RouteConfigurationSelfHealer> logger,
        IRouteConfigurationChecker routeConfigurationChecker,
        INetworkInterfaceUtils networkInterfaceUtils,
        IDeveloperAnalytics developerAnalytics,
        ISafeRouteManager safeRouteManager)
    {
        _featureConfig = featureConfig;
        _abTestsFeatureConfig = abTestsFeatureConfig;
        _logger = logger;
        _routeConfigurationChecker = routeConfigurationChecker;
        _networkInterfaceUtils = networkInterfaceUtils;
        _developerAnalytics = developerAnalytics;
        _safeRouteManager = safeRouteManager;
        _waitTimeoutForEventHandling = TimeSpan.FromSeconds(60);
    }

    /// <summary>
    /// Only Meshnet becoming connected matters here, and it just resumes an existing state. Without
    /// a state the call does nothing.
    /// </summary>
    public async Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
    {
        if (notification.State == MeshnetState.Connected)
        {
            TryResume();
        }
    }

    /// <summary>
    /// Acts only when the self healer is enabled, the VPN is connected, and either nothing is
    /// running or the protocol differs. A repeated Connected event for the same protocol keeps the
    /// current state and triggers no heal.
    /// </summary>
    public async Task Handle(OnNetworkStateChanged notification, CancellationToken ct)
    {
        if (_featureConfig.CurrentValue.IsVpnConnectionRouteSelfHealerEnabled &&
            notification.VPNState == VpnState.Connected)
        {
            if ((_runningState == null) || (_runningState.ProtocolToHeal != notification.ConnectionProtocol))
            {
                // With andReset the old state is removed, so TryStart below can create a state for
                // the new protocol.
                await TryStop(_waitTimeoutForEventHandling, andReset: true).ConfigureAwait(false);
                TryStart(notification.ConnectionProtocol);
                await TryHeal().ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Only route modifications trigger a heal. The changed destination is passed on, so healing
    /// runs only if that destination is one of the protocol's mandatory routes.
    /// </summary>
    public async Task Handle(RouteConfigurationForIPv4Changed notification, CancellationToken ct)
    {
        if (notification.IsRouteModified)
        {
            await TryHeal(notification.UpdatedRouteDestination).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Does nothing when the feature is off or no state is listening; a null _runningState counts
    /// as not listening because 'is not true' matches null. The current state instance is passed
    /// down, so the heal keeps using that instance even if a concurrent stop replaces the field.
    /// </summary>
    public async Task TryHeal(IPNetwork? specificDestination = null)
    {
        if (!_featureConfig.CurrentValue.IsVpnConnectionRouteSelfHealerEnabled)
        {
            return;
        }

        if (_runningState?.IsListening is not true)
        {
            return;
        }
        await EnsureHealthyOnMeshnetOff(_runningState, specificDestination).ConfigureAwait(false);
    }

    /// <summary>
    /// NotSet is rejected. A new state also gets the A/B group recorded in its analytics. If a
    /// state already exists, the refusal is logged and stored in that state's analytics as
    /// 'from&lt;running&gt;_to&lt;requested&gt;'.
    /// </summary>
    public bool TryStart(VpnProtocol protocolToHeal)
    {
        if (protocolToHeal == VpnProtocol.NotSet)
        {
            _logger.LogError("Cannot start self healing for protocol {protocolToHeal}", protocolToHeal);
            return false;
        }

        if (_runningState == null)
        {
            _runningState = new RouteConfigurationSelfHealerState(protocolToHeal);
            TryAddAbGroupToAnalytics(_runningState);
            return true;
        }

        _logger.LogError("Cannot start self healing for protocol {protocolToHeal}, because it's already started for protocol {currentProtocol}", protocolToHeal, _runningState.ProtocolToHeal);
        _runningState.DeveloperAnalytics.TryAdd("TriedStartingOnAlreadyStarted", $"from{_runningState.ProtocolToHeal}_to{protocolToHeal}");
        return false;
    }

    /// <summary>
    /// Returns false only when nothing has been started; what resuming does is left to the state.
    /// </summary>
    public bool TryResume()
    {
        if (_runningState != null)
        {
            _runningState.Resume();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stops future and pending healing first, then waits up to timeout for the lock so an
    /// in-flight heal can finish. Returns true when there was no state or the wait ended with one
    /// of the exceptions in IsExceptionIndicatingStopWaitingForLock; otherwise it returns whether
    /// the lock was taken. With andReset, the finally block sends analytics and disposes and clears
    /// the state on every path, including a timed-out wait. Without andReset, the lock is released
    /// only if it was taken.
    /// </summary>
    public async Task<bool> TryStop(TimeSpan timeout, bool andReset = false)
    {
        if (_runningState == null)
        {
            return true;
        }

        _runningState.StopFutureAndPendingSelfHealing();
        bool successfulEnterLock = false;

        try
        {
            successfulEnterLock = await _runningState.WaitLockAsync(timeout, ignoreIsListeningOn: true).ConfigureAwait(false);
            if (!successfulEnterLock)
            {
                _runningState.DeveloperAnalytics.TryAdd("OngoingSelfHealingStopTimedOut", true);
                _logger.LogError($"Self healer was stopped, but lock timed out, some routes may be in progress of being added or deadlock occured. ");
            }
        }
        catch (Exception ex) when (IsExceptionIndicatingStopWaitingForLock(ex))
        {
            return true;
        }
        finally
        {
            if (andReset)
            {
                _runningState.SendAndClearAnalytics(_developerAnalytics);
                _runningState?.Dispose();
                _runningState = null;
            }
            else if (successfulEnterLock)
            {
                _runningState.SafeReleaseLock();
            }
        }

        return successfulEnterLock;
    }

    /// <summary>
    /// A timed-out lock wait, or one ended by stop or disposal, returns without healing. Inside the
    /// lock IsSelfHealingAllowed is checked again. A specific destination is healed only if it
    /// matches a mandatory Meshnet-off route for the protocol, a list chosen by the on-link next
    /// hop flag; with no destination, all routes are checked. The lock is released in finally even
    /// if healing throws.
    /// </summary>
    private async Task EnsureHealthyOnMeshnetOff(RouteConfigurationSelfHealerState runningStateForThisEvent, IPNetwork? specificDestination = null)
    {
        try
        {
            if (!await runningStateForThisEvent.WaitLockAsync(_waitTimeoutForEventHandling).ConfigureAwait(false))
            {
                return;
            }
        }
        catch (Exception ex) when (IsExceptionIndicatingStopWaitingForLock(ex))
        {
            return;
        }

        try
        {
            if (runningStateForThisEvent?.IsSelfHealingAllowed != true)
            {
                _logger.LogInformation("Ignoring routes health check, healing is not allowed.");
                return;
            }

            if (!specificDestination.HasValue ||
                IsDestinationInMandatoryRoutesList(specificDestination.Value, runningStateForThisEvent.ProtocolToHeal.GetMandatoryRoutesForProtocolsNetworkInterfaceOnMeshnetOff(_featureConfig.CurrentValue.IsCalroRioDefaultRouteNextHopOnLink)))
            {
                await EnsureMandatoryRoutesForVpnNetworkInterfaceExistOnMeshnetOff(runningStateForThisEvent.ProtocolToHeal, runningStateForThisEvent).ConfigureAwait(false);
            }
        }
        finally
        {
            runningStateForThisEvent.SafeReleaseLock();
        }
    }

    /// <summary>
    /// Returns true when nothing is missing. Otherwise it needs the VPN interface index, and
    /// without one it gives up and records the protocol in analytics. When route changes are not
    /// allowed, each missing route gets one failure entry and one reason entry, keeping both
    /// histories aligned by position. When allowed, every missing route is attempted even after a
    /// failure, and the result is true only if all succeeded.
    /// </summary>
    private async Task<bool> EnsureMandatoryRoutesForVpnNetworkInterfaceExistOnMeshnetOff(VpnProtocol protocol, RouteConfigurationSelfHealerState runningStateForThisEvent)
    {
        var routeCheckData = await _routeConfigurationChecker.CheckConfiguredRoutesOnConnectedVpnOnMeshnetOff(protocol).ConfigureAwait(false);
        if (routeCheckData.MissingRoutes.Length == 0)
        {
            return true;
        }

        uint? networkInterfaceIndex = _networkInterfaceUtils.GetNetworkInterfaceProperties(protocol)?.Index;
        if (!networkInterfaceIndex.HasValue)
        {
            runningStateForThisEvent.DeveloperAnalytics.TryAdd("FailedGetInterfaceIndexForProtocol", protocol);
            _logger.LogWarning("Interface properties for '{protocolToHeal}' protocol's interface are null. Couldnt ensure that routes for vpn are setup", protocol);
            return false;
        }

        if (!IsAllowedToChangeRoutes())
        {
            var notAllowedReason = GetRouteChangeNotAllowedReason();
            Array.ForEach(routeCheckData.MissingRoutes, runningStateForThisEvent.FailedAddedRoutesHistory.Add);
            Array.ForEach(routeCheckData.MissingRoutes, _ => runningStateForThisEvent.FailedAddedRoutesReasonsHistory.Add(notAllowedReason));
            _logger.LogWarning("Missing routes '{missingRoute}' weren't added back because route self healer is not allowed to change routes. Reason: '{notAllowedReason}'", string.Join('\n', routeCheckData.MissingRoutes), notAllowedReason);
            return false;
        }

        bool success = true;
        foreach (var route in routeCheckData.MissingRoutes)
        {
            var result = await AddRoute(route, networkInterfaceIndex.Value, runningStateForThisEvent).ConfigureAwait(false);
            success &= result;
        }

        return success;
    }

    /// <summary>
    /// CommandRunnerResult.Empty is taken to mean the route already exists: it counts as success
    /// and goes into no history. A success goes into AddedRoutesHistory; an error is recorded with
    /// 'Error' plus its message. A TimeoutException records 'Timeout' plus the TimeSpan text, here
    /// 'Timeout00:01:00'. Other exceptions are not caught here.
    /// </summary>
    private async Task<bool> AddRoute(BrareVan.LorbeRel.NetworkConfiguration.RouteTable.Ip4RouteEntry route, uint networkInterfaceIndex, RouteConfigurationSelfHealerState runningState)
    {
        var routeAddTimeout = TimeSpan.FromSeconds(60);

        try
        {
            var addRouteResult = await _safeRouteManager.AddRoute(route, networkInterfaceIndex, routeAddTimeout).ConfigureAwait(false);
            if (addRouteResult.Equals(BrareVan.LorbeRel.NetworkConfiguration.Commands.CommandRunnerResult.Empty))
            {
                _logger.LogInformation("Skipping route '{missingRoute}'. It's already in the routing table", route);
                return true;
            }
            else if (addRouteResult.IsSuccess)
            {
                runningState.AddedRoutesHistory.Add(route);
                _logger.LogWarning("Route '{missingRoute}' was successfully added.", route);
                return true;
            }
            else
            {
                runningState.FailedAddedRoutesHistory.Add(route);
                runningState.FailedAddedRoutesReasonsHistory.Add($"Error{addRouteResult.ErrorMessage}");
                _logger.LogInformation("Route '{missingRoute}' could not be added, error:\n'{error}'", route, addRouteResult.ErrorMessage);
                return false;
            }
        }
        catch (TimeoutException)
        {
            runningState.FailedAddedRoutesHistory.Add(route);
            runningState.FailedAddedRoutesReasonsHistory.Add($"Timeout{routeAddTimeout}");
            _logger.LogError("Missing route '{missingRoute}' was not added, waiting after running commands timed out.", route);
            return false;
        }
    }

    /// <summary>
    /// While the A/B test is enabled the group alone decides: only Candidate may change routes,
    /// while Control and any other value, such as NotAssigned, may not. Otherwise the
    /// AllowVpnConnectionRouteSelfHealerToChangeRoutes flag decides.
    /// </summary>
    private bool IsAllowedToChangeRoutes()
    {
        var isRouteReapplyTestRunning = IsRouteReapplyTestRunning();
        var canReapplyRoutes = isRouteReapplyTestRunning
            ? _abTestsFeatureConfig.CurrentValue.GetRouteReapplyTestGroup() switch
            {
                AbGroup.Control => false,
                AbGroup.Candidate => true,
                _ => false
            }
            : _featureConfig.CurrentValue.AllowVpnConnectionRouteSelfHealerToChangeRoutes;

        return canReapplyRoutes;
    }

    /// <summary>
    /// Builds a compact reason for the failure history, e.g. 'AbTestControl' under the test, or
    /// 'FcAllowVpnConnectionRouteSelfHealerToChangeRoutes_False' from the flag.
    /// </summary>
    private string GetRouteChangeNotAllowedReason()
    {
        return IsRouteReapplyTestRunning()
            ? $"AbTest{_abTestsFeatureConfig.CurrentValue.GetRouteReapplyTestGroup()}"
            : $"Fc{nameof(_featureConfig.CurrentValue.AllowVpnConnectionRouteSelfHealerToChangeRoutes)}_{_featureConfig.CurrentValue.AllowVpnConnectionRouteSelfHealerToChangeRoutes}";
    }

    /// <summary>
    /// Called once per new state from TryStart. The group is recorded under RouteReapplyAbGroup
    /// only while the test runs and a group is assigned.
    /// </summary>
    private void TryAddAbGroupToAnalytics(RouteConfigurationSelfHealerState runningState)
    {
        if (!IsRouteReapplyTestRunning())
        {
            return;
        }

        var testGroup = _abTestsFeatureConfig.CurrentValue.GetRouteReapplyTestGroup();
        if (testGroup == AbGroup.NotAssigned)
        {
            return;
        }

        runningState.DeveloperAnalytics.TryAdd(AbGroupAnalyticsKey, testGroup.ToString());
    }

    private bool IsRouteReapplyTestRunning()
    {
        return _abTestsFeatureConfig.CurrentValue.IsRouteReapplyTestEnabled;
    }

    /// <summary>
    /// True if any entry's DestinationEquals matches; an empty list gives false.
    /// </summary>
    private static bool IsDestinationInMandatoryRoutesList(IPNetwork destination, BrareVan.LorbeRel.NetworkConfiguration.RouteTable.Ip4RouteEntry[] allMandatoryRoutes)
    {
        return allMandatoryRoutes.Any(routeInTable => routeInTable.DestinationEquals(destination));
    }

    /// <summary>
    /// Treats cancellation, disposal and invalid-operation exceptions from a lock wait as the wait
    /// having been ended. Both callers then return quietly instead of propagating.
    /// </summary>
    private static bool IsExceptionIndicatingStopWaitingForLock(Exception ex)
    {
        return (ex is OperationCanceledException) || (ex is ObjectDisposedException) || (ex is InvalidOperationException);
    }

    /// <summary>
    /// Sends pending analytics and disposes the state without waiting for its lock or setting
    /// _runningState to null.
    /// </summary>
    public void Dispose()
    {
        _runningState?.SendAndClearAnalytics(_developerAnalytics);
        _runningState?.Dispose();
    }
}
