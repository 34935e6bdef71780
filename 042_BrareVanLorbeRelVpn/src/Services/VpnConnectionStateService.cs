/*
 * Holds the app's view of the VPN connection as one VpnConnectionState snapshot and publishes
 * VpnConnectionStateChanged when that view changes in a way that matters. State comes in three
 * ways: UpdateState calls, Synchronize asking IVpnConnectionService for its status, and
 * VpnConnectionServiceStatusChanged notifications. All three end in ApplyState. When a Connected
 * state arrives while no connection parameters are stored, they are rebuilt from the saved
 * connection config. The constructor registers two query handlers that answer from the snapshot,
 * and Dispose removes them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Servers;
using BubbleState = BrareVan.LorbeRel.Shell.Abstractions.Main.IconState.BubbleState;

namespace BrareVan.LorbeRel.Vpn.Services;

#nullable enable

internal class VpnConnectionStateService : IVpnConnectionStateService,
    ILegacyEventHandler<VpnConnectionServiceStatusChanged>, IDisposable
{
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<VpnConnectionStateService> _logger;
    private readonly IConnectionConfigFacade _connectionFlowConfigStore;
    private readonly IVpnConnectionService _vpnConnectionService;
    private readonly IDashboardBubbleState _dashboardBubbleState;
    private readonly IQueryTarget _queryTarget;

    public VpnState VpnState => CurrentState.State;
    public ServerDescription? ActiveServer => CurrentState.ActiveServer;
    public UiConnectParameters? ConnectionParameters => CurrentState.ConnectionParameters;
    /// <summary>
    /// Starts as Empty and is only ever replaced whole by ApplyState, so the three properties above
    /// always read from the same snapshot.
    /// </summary>
    public VpnConnectionState CurrentState { get; private set; } = VpnConnectionState.Empty;

    public VpnConnectionStateService(
        IEventFacade eventFacade,
        IConnectionConfigFacade connectionFlowConfigStore,
        IVpnConnectionService vpnConnectionService,
        IDashboardBubbleState dashboardBubbleState,
        ILogger<VpnConnectionStateService> logger,
        IQueryTarget queryTarget)
    {
        _logger = logger;
        _eventFacade = eventFacade;
        _connectionFlowConfigStore = connectionFlowConfigStore;
        _vpnConnectionService = vpnConnectionService;
        _dashboardBubbleState = dashboardBubbleState;
        _queryTarget = queryTarget;

        // Registered in the constructor so queries can be answered as soon as the service exists;
        // Dispose unregisters both.
        _queryTarget.Add<GetVpnConnectionState, VpnState>(CurrentVpnConnectionState);
        _queryTarget.Add<GetVpnConnectionProtocol, VpnProtocol>(CurrentVpnConnectionProtocol);
    }

    public bool IsActive => VpnState is VpnState.Connected or VpnState.Connecting;

    public bool IsActiveInCountry(int countryId) =>
        IsActive && ActiveServer?.MetaData.CountryId == countryId;

    public bool IsActiveInCity(int cityId) =>
        IsActive && ActiveServer?.MetaData.CityId == cityId;

    /// <summary>
    /// A null ConnectionParameters makes the lifted comparison false, so there is no retry cycle
    /// without stored parameters.
    /// </summary>
    public bool IsInRetryCycle() =>
        VpnState == VpnState.Connecting && ConnectionParameters?.RetryCycle > 0;

    /// <summary>
    /// Passes no restored parameters, so a null parameters argument keeps whatever
    /// ConnectionParameters already holds.
    /// </summary>
    public void UpdateState(VpnState state,
        ServerDescription? server,
        Guid? connectionId = null,
        UiConnectParameters? parameters = null,
        bool forceNotify = false) =>
        ApplyState(state, server, connectionId, parameters, forceNotify, null);

    /// <summary>
    /// The force flag both goes to the status query and forces a notification even when nothing
    /// changed.
    /// </summary>
    public async Task Synchronize(bool force = false)
    {
        var status = await _vpnConnectionService.Status(force);

        var connectionParameters = await RestoreConnectionParametersIfMissing(status.State, status.Description);

        ApplyState(
            status.State,
            status.Description,
            status.ConnectionId,
            null,
            forceNotify: force,
            restoredParameters: connectionParameters);
    }

    public async Task Handle(VpnConnectionServiceStatusChanged notification, CancellationToken token)
    {
        _logger.LogInformation(
            "VpnConnectionStatus change: {State} (reconnecting: {IsReconnecting}) [CID: {ConnectionId}] [CFID: {ConnectionFlowId}]",
            notification.State,
            notification.IsReconnecting,
            notification.ConnectionId,
            notification.ConnectionFlowId);

        // While still connecting or waiting for network, a Disconnected or Disconnecting report
        // that belongs to a reconnect is dropped. The snapshot and the bubble state are then left
        // as they are.
        if (VpnState is VpnState.Connecting or VpnState.WaitingForNetwork
            && notification.State is VpnState.Disconnected or VpnState.Disconnecting
            && notification.IsReconnecting)
        {
            return;
        }

        var connectionParameters = await RestoreConnectionParametersIfMissing(notification.State, notification.ServerDescription);

        ApplyState(
            notification.State,
            notification.ServerDescription,
            notification.ConnectionId,
            null,
            forceNotify: false,
            restoredParameters: connectionParameters);

        // Every state except Connected, Connecting included, shows the Attention bubble.
        _dashboardBubbleState.SetState(notification.State == VpnState.Connected
            ? BubbleState.Ok
            : BubbleState.Attention);
    }

    public void Dispose()
    {
        _queryTarget.Remove<GetVpnConnectionState, VpnState>();
        _queryTarget.Remove<GetVpnConnectionProtocol, VpnProtocol>();
    }

    private void ApplyState(
        VpnState state,
        ServerDescription? server,
        Guid? connectionId,
        UiConnectParameters? parameters,
        bool forceNotify,
        UiConnectParameters? restoredParameters)
    {
        // Computed before the null fallbacks below. When parameters is null, as it is from
        // Synchronize and Handle, the protocol check compares against null, so it notifies
        // whenever CurrentState.Protocol() is non-null.
        var shouldNotify = forceNotify
            || CurrentState.State != state
            || CurrentState.ActiveServer?.ServerConnectRelatedInfo.Id != server?.ServerConnectRelatedInfo.Id
            || CurrentState.Protocol() != parameters?.Query.Protocol;

        // Order matters: stored parameters win over restored ones. Restored parameters are used
        // only when both the argument and the stored value are null. Parameters are never cleared
        // here, so they survive a Disconnected state.
        parameters ??= ConnectionParameters;
        // A missing connection id keeps the previous one rather than clearing it.
        connectionId ??= CurrentState.ConnectionId;
        parameters ??= restoredParameters;

        CurrentState = new VpnConnectionState(state, server, parameters, connectionId);

        _logger.LogInformation(
            "VpnConnectionState change: {State} - {Server}. Notify: {ShouldNotify}", state, server, shouldNotify);

        if (!shouldNotify)
        {
            return;
        }

        // Published only after CurrentState is replaced, so the event carries the same snapshot
        // that readers of CurrentState see.
        _eventFacade.PublishAndForget(new VpnConnectionStateChanged(CurrentState));
    }

    /// <summary>
    /// Loads only for a Connected state with a known server and nothing stored. Otherwise it
    /// returns null, which ApplyState treats as nothing to restore.
    /// </summary>
    private async Task<UiConnectParameters?> RestoreConnectionParametersIfMissing(VpnState state, ServerDescription? server) =>
        state == VpnState.Connected && server is not null && ConnectionParameters is null
        ? await LoadConnectionInformation(server)
        : null;

    /// <summary>
    /// The three last-server connection types pin the connected server as DirectServerToConnect.
    /// Other types leave only the connection type and query set.
    /// </summary>
    private async Task<UiConnectParameters?> LoadConnectionInformation(ServerDescription connectedServer)
    {
        var connectionType = await _connectionFlowConfigStore.GetConnectionType();
        var connectParameters = new UiConnectParameters { ConnectionType = connectionType, Query = await _connectionFlowConfigStore.GetConnectionQueryOrDefault() };

        switch (connectionType)
        {
            case ConnectionType.LastServer:
            case ConnectionType.LastServerFastest:
            case ConnectionType.LastServerRecommended:
                connectParameters.DirectServerToConnect = connectedServer;
                break;
        }

        return connectParameters;
    }

    private Task<VpnState> CurrentVpnConnectionState(GetVpnConnectionState arg, CancellationToken ct) =>
        Task.FromResult(CurrentState.State);

    /// <summary>
    /// With no active server or connect info, this answers the enum's default value.
    /// </summary>
    private Task<VpnProtocol> CurrentVpnConnectionProtocol(GetVpnConnectionProtocol arg, CancellationToken ct) =>
        Task.FromResult(CurrentState.ActiveServer?.ServerConnectRelatedInfo?.CurrentVpnProtocol ?? default);
}
