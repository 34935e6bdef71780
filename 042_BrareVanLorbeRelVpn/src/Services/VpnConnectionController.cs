using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Enums;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Reporting;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using BrareVan.LorbeRel.Vpn.Helpers;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Session;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;
#if OS_WINDOWS
using BrareVan.LorbeRel.LegacyConnection.Common;
#endif

namespace BrareVan.LorbeRel.Vpn.Services;

internal class VpnConnectionController : IVpnConnectionController, Contracts.Interfaces.IVpnConnectionController, IOnServiceStatusChange
{
    private readonly IEventSource _events;
    private readonly IQuerySource _queries;
    private readonly IEventFacade _eventFacade;
    private readonly IVpnConnection _vpnConnection;
    private readonly IConnectionConfigFacade _connectionFlowConfigStore;
    private readonly IServerPicker _serverPicker;
    private readonly IConnectionCompatibilityService _connectionCompatibilityService;
    private readonly IConnectionAnalyticService _connectionAnalyticService;
    private readonly IConnectionInAppNotifications _connectionInAppNotifications;
    private readonly ISessionManagerClient _sessionManagerClient;
    private readonly IVpnConnectionStateService _stateService;
    private readonly IServiceHealthChecker _serviceHealthChecker;
    private readonly AsyncLock _cancellationTokenLock = new();
    private CancellationTokenSource _cancellationTokenSource = new();
    private ExtendedTaskCompletionSource _serviceReadyCompletionSource = new();
    private readonly ILogger<VpnConnectionController> _logger;
    private readonly IPreferredLocationPersistedSettings _preferredLocationSettings;
    private readonly IStateRegistry _stateRegistry;
    private readonly IUiConnectionParametersBuilder _uiConnectionParametersBuilder;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IUserConnectionIntentSetting _userConnectionIntentSetting;
    private readonly IServerStatusValidator _serverStatusValidator;
    private readonly IUiConnectParametersHelper _uiConnectParametersHelper;
    private readonly ITimeToConnectReporter _timeToConnectReporter;

    public VpnConnectionController(IEventSource events, IQuerySource queries, IEventFacade eventFacade,
        IVpnConnection vpnConnection, IConnectionConfigFacade connectionFlowConfigStore,
        IServerPicker serverPicker, IConnectionCompatibilityService connectionCompatibilityService,
        IConnectionAnalyticService connectionAnalyticService,
        IConnectionInAppNotifications connectionInAppNotifications,
        IVpnConnectionStateService stateService,
        ISessionManagerClient sessionManagerClient,
        IServiceHealthChecker serviceHealthChecker,
        IPreferredLocationPersistedSettings preferredLocationSettings,
        IStateRegistry stateRegistry,
        IUiConnectionParametersBuilder uiConnectionParametersBuilder,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        ILogger<VpnConnectionController> logger,
        IUserConnectionIntentSetting userConnectionIntentSetting,
        IServerStatusValidator serverStatusValidator,
        IUiConnectParametersHelper uiConnectParametersHelper,
        ITimeToConnectReporter timeToConnectReporter
    )
    {
        _events = events;
        _queries = queries;
        _eventFacade = eventFacade;
        _vpnConnection = vpnConnection;
        _connectionFlowConfigStore = connectionFlowConfigStore;
        _serverPicker = serverPicker;
        _connectionCompatibilityService = connectionCompatibilityService;
        _connectionAnalyticService = connectionAnalyticService;
        _connectionInAppNotifications = connectionInAppNotifications;
        _sessionManagerClient = sessionManagerClient;
        _stateService = stateService;
        _serviceHealthChecker = serviceHealthChecker;

        _logger = logger;
        _preferredLocationSettings = preferredLocationSettings;
        _stateRegistry = stateRegistry;
        _uiConnectionParametersBuilder = uiConnectionParametersBuilder;
        _featureConfig = featureConfig;
        _userConnectionIntentSetting = userConnectionIntentSetting;
        _serverStatusValidator = serverStatusValidator;
        _uiConnectParametersHelper = uiConnectParametersHelper;
        _timeToConnectReporter = timeToConnectReporter;
    }

    public async Task Connect(UiConnectParameters uiConnectParameters)
    {
        _logger.LogInformation("Connect called from {Origin}", uiConnectParameters.AnalyticsData?.Origin.ToString() ?? "origin data empty");

        var cancellationToken = await InitializeNewConnection();

        try
        {
            _logger.LogDebugAppStates(_stateRegistry);
            if (_featureConfig.CurrentValue.IsQuickConnectDependentOnPreferredLocation &&
                uiConnectParameters?.ConnectionType == ConnectionType.QuickConnect &&
                !uiConnectParameters.FromPause)
            {
                await SetNullConnectionParametersFromPreferredLocation(uiConnectParameters);
            }

            if (!_serverStatusValidator.ValidateServerStatus(uiConnectParameters))
            {
                await _userConnectionIntentSetting.SetLastUserIntentWasToConnect(false);
                return;
            }

            if (uiConnectParameters.Retry)
            {
                _uiConnectParametersHelper.ChangeConnectionIntoStandardIfExpiredDirectServer(uiConnectParameters);
            }

            if (!await _connectionCompatibilityService.ResolveConnectionCompatibilities(uiConnectParameters))
            {
                _eventFacade.PublishAndForget(new ResetPeersUiState(uiConnectParameters
                    .DirectServerToConnect?.ServerConnectRelatedInfo.Ip), cancellationToken);
                return;
            }

            await _userConnectionIntentSetting.SetLastUserIntentWasToConnect(
                !uiConnectParameters.IsMeshnetPeerConnection());

            var currentState = _stateService.VpnState;
            var isServerChange = IsServerChange(_stateService.ConnectionParameters?.Query,
                uiConnectParameters.Query,
                currentState, uiConnectParameters.Retry);
            var previousConnectionInformation = new PreviousConnectionInformation(
                currentState is not (VpnState.Disconnected or VpnState.Disconnecting)
                    ? _stateService.ActiveServer
                    : null,
                isServerChange);

            if (currentState is VpnState.Connecting or VpnState.Paused && !uiConnectParameters.Retry)
            {
                _eventFacade.PublishAndForget(new CancelConnection(), cancellationToken);
            }

            if (currentState != VpnState.Disconnected)
            {
                _eventFacade.PublishAndForget(new UiChangeConnectionAttempt(), cancellationToken);
            }

            if (currentState is VpnState.Connected or VpnState.Paused && !uiConnectParameters.Retry)
            {
                var disconnectAnalyticsData = uiConnectParameters.AnalyticsData?.DisconnectAnalyticsData ?? new();
                disconnectAnalyticsData.Origin = DisconnectOrigin.NewConnect;
                await _connectionAnalyticService.RaiseDisconnectAnalytics(disconnectAnalyticsData);
            }

            // ── Time-to-connect attempt ──────────────────────────────────────
            var revealedAt = DateTimeOffset.UtcNow;
            var checkpoints = new List<(TimeToConnectCheckpoint Checkpoint, DateTimeOffset Timestamp)>(capacity: 1)
            {
                (TimeToConnectCheckpoint.ConnectCalled, revealedAt),
            };

            if (!uiConnectParameters.Retry || uiConnectParameters.InitiateNewFlow)
            {
                _stateService.UpdateState(VpnState.Connecting, null, null, uiConnectParameters, false);
            }

            checkpoints.Add((TimeToConnectCheckpoint.ConnectStateChangedToConnecting, DateTimeOffset.UtcNow));

            await EnsureServiceIsUp();
            checkpoints.Add((TimeToConnectCheckpoint.ConnectServiceReady, DateTimeOffset.UtcNow));

            var currentServer = uiConnectParameters.DirectServerToConnect;

            await CorrectConnectionParameters(uiConnectParameters);

            var connectionProtocol = await _connectionFlowConfigStore.GetConnectionProtocol().ConfigureAwait(false);
            checkpoints.Add((TimeToConnectCheckpoint.ConnectProtocolResolved, DateTimeOffset.UtcNow));

            if (!uiConnectParameters.Retry)
            {
                _eventFacade.PublishAndForget(new RetryServerRotationCountChanged(0), cancellationToken);
            }

            _logger.LogInformation("Initiating connection. {Parameters}", uiConnectParameters);
            _logger.LogDebugAppStates(_stateRegistry);

            await PersistConnectionInformation(uiConnectParameters);
            checkpoints.Add((TimeToConnectCheckpoint.ConnectPreferencesPersisted, DateTimeOffset.UtcNow));

            await _connectionAnalyticService.RaiseConnectionIntentAnalytics(uiConnectParameters, revealedAt.UtcDateTime);
            checkpoints.Add((TimeToConnectCheckpoint.ConnectIntentAnalyticsRaised, DateTimeOffset.UtcNow));

            if (uiConnectParameters.GetConnectionServerGroup(connectionProtocol) == ServerGroup.P2P)
            {
                _logger.LogWarning("Requested server group is P2P. Changing to Standard QuickConnect");
                uiConnectParameters.Query =
                    new VpnServerQueryBuilder().OfServerGroup(ServerGroup.Standard).OfVpnProtocol(
                        VpnProtocol.OpenVpnUdp).Build();
                uiConnectParameters.ConnectionType = ConnectionType.QuickConnect;
            }

            checkpoints.Add((TimeToConnectCheckpoint.ConnectServerGroupValidated, DateTimeOffset.UtcNow));

            var connectionContextId = await InitializeContext(uiConnectParameters);

            if (connectionContextId.Equals(default(ConnectionContextIdResponse)))
            {
                _stateService.UpdateState(VpnState.Disconnected, null, null, uiConnectParameters, false);
                _logger.LogErrorReport(
                    ExceptionDispatchInfo.SetCurrentStackTrace(
                        new ConnectionContextCreationException("Failed to create connection context!")),
                    "Unable to initialize connection context");

                return;
            }

            checkpoints.Add((TimeToConnectCheckpoint.ConnectOpeningTtcAttempt, DateTimeOffset.UtcNow));

            await OpenTimeToConnectAttempt(connectionContextId, uiConnectParameters, checkpoints).ConfigureAwait(
                false);

            await _vpnConnection.Connect(new ConnectionRelatedInformation(
                    connectionContextId.ConnectionId,
                    currentServer,
                    uiConnectParameters.CreateConnectionQuery(connectionProtocol),
                    uiConnectParameters.Retry,
                    uiConnectParameters.InitiateNewFlow,
                    previousConnectionInformation),
                cancellationToken);
        }
        catch (DedicatedServerConnectRelatedInfoException e)
        {
            _logger.LogError(e, "Connect failed, couldn't correct connection parameters, disconnecting");
            await _userConnectionIntentSetting.SetLastUserIntentWasToConnect(false);
            await Disconnect(new DisconnectAnalyticsData());
            await OnConnectionCancelled();
        }
        catch (LorbeRelCoreException e)
        {
            _eventFacade.PublishAndForget(new ConnectionErrorMessage(e.Message, VpnErrorType.ServiceNotAvailable, false),
                cancellationToken);
        }
        catch (OperationCanceledException)
        {
            await OnConnectionCancelled();
        }
        finally
        {
            // we need to publish false, because of breaking changes
            // in future versions
            if (!uiConnectParameters.Retry)
            {
                _eventFacade.PublishAndForget(new AutoConnectSuspendedStateChanged(false), cancellationToken);
            }
        }
    }

    public async Task Disconnect(DisconnectAnalyticsData disconnectAnalyticsData)
    {
        _logger.LogInformation("Disconnect called");
        try
        {
            await TryCancelActiveConnectionAttempt();
            await _connectionAnalyticService.RaiseDisconnectAnalytics(disconnectAnalyticsData);
            _eventFacade.PublishAndForget(new DisconnectAttempt());
            await _vpnConnection.Disconnect();
            await _connectionInAppNotifications.RemoveActiveReconnectNotification();
        }
        catch (LorbeRelCoreException e)
        {
            _eventFacade.PublishAndForget(new ConnectionErrorMessage(e.Message, VpnErrorType.ServiceNotAvailable,
                false));
        }
    }

    public async Task Reconnect(VpnReconnectRequested reconnectRequest)
    {
        _logger.LogInformation("Reconnect called");
        var reconnectParameters =
            _stateService.ConnectionParameters?.Clone() as UiConnectParameters ?? new UiConnectParameters();

        // Here we check if we only want to reconnect (reusePreviousServer == true)
        // then check if we were using specific server
        // and get fresh server info from server repo
        if (reconnectRequest.ReusePreviousServer)
        {
            reconnectParameters.DirectServerToConnect ??= _stateService.ActiveServer is not null
                ? await _serverPicker.GetServerById(_stateService.ActiveServer.ServerConnectRelatedInfo.Id)
                : null;

            if (reconnectParameters.DirectServerToConnect is null)
            {
                _logger.LogWarning("Reconnect usePreviousServer is true | DirectServerToConnect is null. Using ConnectionQuery from settings");

                var connectionQuery = await _connectionFlowConfigStore.GetConnectionQueryOrDefault();

                //if there is no specific server id, it means that connection was done via location, we can just use UiConnectParameters
                reconnectParameters.DirectServerToConnect = connectionQuery.SpecificServerID is { } serverId &&
                                                            serverId != 0
                    ? await _serverPicker.GetServerById(serverId)
                    : null;

                reconnectParameters.Query = connectionQuery;
                reconnectParameters.ConnectionType = await _connectionFlowConfigStore.GetConnectionType();
            }
        }

        var protocol = await _connectionFlowConfigStore.GetConnectionProtocol().ConfigureAwait(false);

        // If reconnect is to a specific obfuscated server but the current obfuscation mode doesn't support
        // that server (e.g. Auto Obfuscation is on, tunnel broke and we're falling back to a location-based
        // Auto Obfuscation connect), drop the by-id pin. Otherwise the connect would be rejected and the UI
        // would get stuck in "connecting".
        if (reconnectParameters.DirectServerToConnect is { } directServer &&
            reconnectParameters.GetConnectionServerGroup(protocol) == ServerGroup.Obfuscated &&
            !directServer.MetaData.IsOfProtocol(VpnProtocol.OpenVpnStealth) &&
            !directServer.MetaData.IsOfProtocol(VpnProtocol.WireguardStealth))
        {
            _logger.LogInformation(
                "Reconnect: discarding by-id Obfuscated server incompatible with current mode; falling back to location query");
            reconnectParameters.DirectServerToConnect = null;
        }

        reconnectParameters.AnalyticsData = new ConnectAnalyticsData
        {
            Origin = ConnectOrigin.UiReconnect,
            ConnectionFromPause = reconnectRequest.FromPause,
            PauseInitialDuration = reconnectRequest.InitialPauseDuration,
            AutoPause = reconnectRequest.Auto,
            DisconnectAnalyticsData = reconnectRequest.DisconnectAnalyticsData
        };

        reconnectParameters.RetryCycle = 0;
        reconnectParameters.FromNoNet = false;
        reconnectParameters.FromBrokenTunnel = false;
        reconnectParameters.IsNetworkReset = false;
        reconnectParameters.FromPause = reconnectRequest.FromPause;
        reconnectParameters.InitiateNewFlow = false;

        await Connect(reconnectParameters);
    }

    public async Task QuickConnectAsync(string calledFrom)
    {
        if (_stateService.IsActive)
        {
            return;
        }

        var uiConnectParameters = new UiConnectParameters
        {
            Query = new VpnServerQuery(Protocol: await _connectionFlowConfigStore.GetVpnProtocol()),
            ConnectionType = ConnectionType.QuickConnect,
            AnalyticsData = new ConnectAnalyticsData
            {
                Origin = calledFrom == "dashboard_screen"
                    ? ConnectOrigin.DashboardButton
                    : ConnectOrigin.ConnectViaIcon,
                CustomAnalyticName = calledFrom
            }
        };

        await Connect(uiConnectParameters);
    }

    public Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken ct)
    {
        if (_serviceHealthChecker.IsServiceReady)
        {
            _logger.LogInformation("Service is ready, setting synchronization token result");
            _serviceReadyCompletionSource.TrySetResult();
        }

        return Task.CompletedTask;
    }

    private static bool IsServerChange(VpnServerQuery? currentQuery, VpnServerQuery query, VpnState currentState,
        bool retry)
    {
        if (retry)
        {
            return false;
        }

        if (currentState is not (VpnState.Connecting or VpnState.Connected or VpnState.Paused))
        {
            return false;
        }

        if (currentQuery is null)
        {
            return true;
        }

        return currentQuery.CityId != query.CityId ||
               currentQuery.CountryId != query.CountryId ||
               currentQuery.SpecificServerID != query.SpecificServerID;
    }

    private async Task OnConnectionCancelled()
    {
        using var _ = await _cancellationTokenLock.LockAsync().ConfigureAwait(false);
        if (_cancellationTokenSource is null || _cancellationTokenSource.IsCancellationRequested)
        {
            await SafeSynchronizeState().ConfigureAwait(false);
        }

        _logger.LogInformation("Connection attempt cancelled");
    }

    private async Task SafeSynchronizeState()
    {
        try
        {
            await _stateService.Synchronize(true);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to synchronize state, setting to Disconnected");
            _stateService.UpdateState(VpnState.Disconnected, null, null, null, false);
        }
    }

    private async Task SetNullConnectionParametersFromPreferredLocation(
        UiConnectParameters uiConnectParameters)
    {
        if (await _preferredLocationSettings.GetIsFastestChosenForPreferredLocation())
        {
            uiConnectParameters.Query = new VpnServerQuery { ServerGroup = ServerGroup.Standard };
        }
        else
        {
            var preferredConnectionParameters =
                await _uiConnectionParametersBuilder.BuildFromPreferredLocationSettings();

            uiConnectParameters.Query = new VpnServerQuery(
                uiConnectParameters.Query.Protocol ?? preferredConnectionParameters.Query.Protocol,
                preferredConnectionParameters.Query.ServerGroup,
                uiConnectParameters.Query.CountryId ?? preferredConnectionParameters.Query.CountryId,
                uiConnectParameters.Query.CityId ?? preferredConnectionParameters.Query.CityId,
                uiConnectParameters.Query.SpecificServerID ??
                preferredConnectionParameters.Query.SpecificServerID,
                preferredConnectionParameters.Query.DedicatedIpExcluded,
                preferredConnectionParameters.Query.DedicatedServerUuid
            );

            uiConnectParameters.DirectServerToConnect ??= preferredConnectionParameters.DirectServerToConnect;
        }

        _logger.LogInformation(
            "Connection query set from preferred location to {Query}, because city, country and specific server id were not passed to connection controller",
            uiConnectParameters.Query);
    }

    private async Task EnsureServiceIsUp()
    {
        if (_serviceHealthChecker.IsServiceReady)
        {
            _logger.LogInformation("Service ready for connection");
        }
        else
        {
            _logger.LogInformation("Service not ready for connection, waiting");
            await _serviceReadyCompletionSource.Task;
        }
    }

    private async Task<ConnectionContextIdResponse> InitializeContext(UiConnectParameters uiConnectParameters)
    {
        Guid connectionFlowId;
        if (uiConnectParameters is not null && uiConnectParameters.Retry && !uiConnectParameters.InitiateNewFlow)
        {
            connectionFlowId = await _sessionManagerClient.GetSession(isRotationStatisticsAllowed: true);
        }
        else
        {
            connectionFlowId = Guid.Empty;
        }

        ConnectionContextIdResponse? response;
        try
        {
            response = await _queries.Query<NewConnectionContextRequest, ConnectionContextIdResponse>(
                new NewConnectionContextRequest
                {
                    ConnectionFlowId = connectionFlowId,
                    Protocol = uiConnectParameters.Query.Protocol,
                    FromNoNet = uiConnectParameters.FromNoNet,
                    FromBrokenTunnel = uiConnectParameters.FromBrokenTunnel,
                    IsNetworkReset = uiConnectParameters.IsNetworkReset,
                    RetryCycle = uiConnectParameters.RetryCycle
                },
                err => err.LastException, CancellationToken.None);

            if (response is null)
            {
                return default;
            }

            if (uiConnectParameters is not null && uiConnectParameters.Retry &&
                uiConnectParameters.AnalyticsData is not null)
            {
                await _events.Publish(new RetryConnectionSequenceChanged
                {
                    ConnectionId = response.Value.ConnectionId,
                    ConnectionProtocolSequence = uiConnectParameters.AnalyticsData.RetrySequence
                });
            }

            return response.Value;
        }
        catch (PipeException e)
        {
            _logger.LogError(e, "Failed to create connection context");

            return default;
        }
    }

    private async Task CorrectConnectionParameters(UiConnectParameters uiConnectParameters)
    {
        uiConnectParameters.Query = uiConnectParameters.Query with { Protocol = await _connectionCompatibilityService.ResolveConnectionProtocol(uiConnectParameters) };

        if (uiConnectParameters.Query.ServerGroup == ServerGroup.Any)
        {
            _logger.LogWarning("ServerGroup ANY detected");
            uiConnectParameters.Query = uiConnectParameters.Query with { ServerGroup = ServerGroup.Standard };
        }

        if (uiConnectParameters is not null
            && uiConnectParameters.AnalyticsData?.Origin == ConnectOrigin.UiReconnect
            && uiConnectParameters.ConnectionType is not (
                    ConnectionType.CountryCity or
                    ConnectionType.Auto or
                    ConnectionType.ObfuscatedAuto or
                    ConnectionType.SpecificServer))
        {
            uiConnectParameters.DirectServerToConnect = null;
        }
    }

    private async Task PersistConnectionInformation(UiConnectParameters uiConnectParameters)
    {
        await _connectionFlowConfigStore.SetConnectionType(
            uiConnectParameters.ConnectionType ?? ConnectionType.QuickConnect);
        await _connectionFlowConfigStore.SetConnectionQuery(uiConnectParameters.Query);
    }

    private async Task TryCancelActiveConnectionAttempt()
    {
        using (await _cancellationTokenLock.LockAsync())
        {
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = null;
        }
    }

    private async Task<CancellationToken> InitializeNewConnection()
    {
        using (await _cancellationTokenLock.LockAsync())
        {
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = new CancellationTokenSource();
            _serviceReadyCompletionSource = new ExtendedTaskCompletionSource();
            _cancellationTokenSource.Token.Register(() =>
                _serviceReadyCompletionSource.TrySetCanceled());

            return _cancellationTokenSource.Token;
        }
    }

    /// <summary>
    ///     Emits the connect-attempt envelope and the checkpoints recorded so far.
    /// </summary>
    private async Task OpenTimeToConnectAttempt(
        ConnectionContextIdResponse contextIds,
        UiConnectParameters uiConnectParameters,
        List<(TimeToConnectCheckpoint Checkpoint, DateTimeOffset Timestamp)> checkpoints)
    {
        try
        {
            // Step 1: open the attempt envelope so the backend has the metadata up-front.
            await _timeToConnectReporter.OpenAttempt(
                    connectionId: contextIds.ConnectionId,
                    connectionFlowId: contextIds.ConnectionFlowId,
                    protocol: uiConnectParameters.Query.Protocol.GetValueOrDefault().ToString(),
                    intentOrigin: (uiConnectParameters.AnalyticsData?.Origin ?? default).ToString(),
                    intentTime: checkpoints[0].Timestamp)
                .ConfigureAwait(false);

            // Step 2: flush the marks we recorded up to this point so the backend sees
            // a stable ordering — in particular, connect_called before state_changing.
            foreach (var (checkpoint, timestamp) in checkpoints)
            {
                _timeToConnectReporter.Mark(
                    connectionId: contextIds.ConnectionId,
                    checkpoint: checkpoint,
                    timestamp: timestamp);
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to open time-to-connect attempt for {ConnectionId}",
                contextIds.ConnectionId);
        }
    }
}
