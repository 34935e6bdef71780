/*
 * Three handlers mirror app state into the shared state registry under fixed string keys: the
 * user's login flag, the service status, and the VPN connection status with the time of its last
 * change. Each writes synchronously and returns an already completed task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace BrareVan.LorbeRel.Vpn.States;

internal sealed class UserChangeStatesNotifier : IOnUserChange
{
    private readonly IStateRegistry _stateRegistry;
    private readonly ILogger<UserChangeStatesNotifier> _logger;

    public UserChangeStatesNotifier(
        IStateRegistry stateRegistry,
        ILogger<UserChangeStatesNotifier> logger)
    {
        _stateRegistry = stateRegistry;
        _logger = logger;
    }

    public Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        // Stored as the lowercase strings "true" or "false", not as a boolean. The registry is
        // then logged so the new value shows up in debug output.
        var isLoggedInValue = user.IsLoggedIn() ? "true" : "false";
        _stateRegistry.Set("user.isloggedin", isLoggedInValue);
        _logger.LogDebugAppStates(_stateRegistry);
        return Task.CompletedTask;
    }
}

internal sealed class ServiceStatusFeatureNotifier : IOnServiceStatusChange
{
    private readonly IStateRegistry _stateRegistry;

    public ServiceStatusFeatureNotifier(IStateRegistry stateRegistry)
    {
        _stateRegistry = stateRegistry;
    }

    public Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken cancellationToken)
    {
        // Uses SetValue with the raw status object, unlike the string-based Set calls in the other
        // two handlers.
        _stateRegistry.SetValue("svc.status", status.Status);
        return Task.CompletedTask;
    }
}

internal sealed class VpnConnectionStateNotifier : IEventHandler<VpnConnectionStateChanged>
{
    private readonly IStateRegistry _stateRegistry;
    /// <summary>
    /// Last VPN state written to the registry. It starts null, so the first notification always
    /// writes.
    /// </summary>
    private global::LorbeRel.Core.Models.Vpn.VpnState? _lastPublished;

    public VpnConnectionStateNotifier(IStateRegistry stateRegistry)
    {
        _stateRegistry = stateRegistry;
    }

    public Task Handle(VpnConnectionStateChanged notification, CancellationToken token)
    {
        var vpnState = notification.State.State;
        // Repeated notifications of the same state are dropped. For example, Connected followed by
        // Connected writes once, so "laststatuschange" moves only on a real transition.
        if (vpnState == _lastPublished)
        {
            return Task.CompletedTask;
        }

        _lastPublished = vpnState;

        // Stored as Unix seconds in UTC, written as a string and set just before the status
        // itself.
        _stateRegistry.Set("vpn.connection.laststatuschange", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
        _stateRegistry.Set("vpn.connection.status", vpnState.ToString());
        return Task.CompletedTask;
    }
}
