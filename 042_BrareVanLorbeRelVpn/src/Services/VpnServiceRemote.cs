/*
 * Bridges this process and the VPN service over a named pipe. Connect, Disconnect and
 * GetCurrentConnection go out through an IPipeCaller for the connection manager. Callbacks from
 * the service come in through the IVpnServiceCallbackGrpcV2 methods. State and error callbacks are
 * mapped and raised as .NET events, while link-state and ENS error notifications are passed on to
 * the in-process event facade. Each outgoing call first checks that the service pipe is available,
 * and logs a warning rather than throwing when it is not or when the call fails.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Enums;
using BrareVan.LorbeRel.Connection.TimeToConnect.Contracts.Reporting;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core;
using LegacyTelioLinkStateChanged = BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications.TelioLinkStateChanged;
using TelioLinkStateChanged = BrareVan.LorbeRel.Vpn.Contracts.Notifications.TelioLinkStateChanged;

namespace BrareVan.LorbeRel.Vpn.Services;

#nullable enable

internal class VpnServiceRemote : IVpnServiceRemote, IServe<IVpnServiceCallbackGrpcV2>, IServeAny, IVpnServiceCallbackGrpcV2
{
    private readonly IPipeCaller<IVpnConnectionManagerGrpcV2> _connectionManager;
    private readonly IEventFacade _eventFacade;
    private readonly IPipeAvailabilityChecker _pipeAvailabilityChecker;
    private readonly ITimeToConnectReporter _timeToConnectReporter;
    private readonly ILogger<VpnServiceRemote> _logger;

    public VpnServiceRemote(
            IPipeDiscovery pipeDiscovery,
            IEventFacade eventFacade,
            IPipeAvailabilityChecker pipeAvailabilityChecker,
            ITimeToConnectReporter timeToConnectReporter,
            ILogger<VpnServiceRemote> logger)
    {
        // The caller is obtained once here and reused for every outgoing call.
        _connectionManager = pipeDiscovery.GetCaller<IVpnConnectionManagerGrpcV2>();
        _eventFacade = eventFacade;
        _pipeAvailabilityChecker = pipeAvailabilityChecker;
        _timeToConnectReporter = timeToConnectReporter;
        _logger = logger;
    }

    /// <summary>
    /// Raised on the callback's own thread inside OnConnectionStateChanged. With no subscriber,
    /// that callback only logs.
    /// </summary>
    public event EventHandler<ConnectionStateChangedArgs>? VpnStateChangedEvent;

    public event EventHandler<ConnectionErrorOccurredArgs>? VpnErrorOccurredEvent;

    public async Task OnConnectionStateChanged(ConnectionStateChanged e)
    {
        _logger.LogInformation("Received VpnStateChanged callback");
        VpnStateChangedEvent?.Invoke(this, VpnConnectionServiceMapper.Map(e));
        // Handlers have already run synchronously by this point; the await only completes the
        // task.
        await Task.CompletedTask;
    }

    public Task OnTelioLinkStateChanged(LegacyTelioLinkStateChanged notification)
    {
        // Turns the legacy notification into the Vpn contracts type, keeping the previous and
        // current link states.
        return _eventFacade.PublishAsync(new TelioLinkStateChanged(notification.PreviousLinkState, notification.LinkState));
    }

    public Task OnEnsConnectionErrorOccurred(EnsConnectionErrorOccurred notification)
    {
        // Passed on unchanged, unlike the link-state callback above.
        return _eventFacade.Publish(notification);
    }

    public async Task OnConnectionErrorOccurred(ConnectionErrorOccurred notification)
    {
        _logger.LogInformation("Received VpnErrorOccurred callback");
        VpnErrorOccurredEvent?.Invoke(this, VpnConnectionServiceMapper.Map(notification));
        await Task.CompletedTask;
    }

    /// <summary>
    /// Returns false without contacting the service when the pipe is unavailable. When the call
    /// fails, the false fallback given to InvokeFirstOrDefault comes back and is logged.
    /// </summary>
    public async Task<bool> Connect(
        VpnConnectionSettings settings,
        Guid connectionId,
        Guid connectionFlowId,
        CancellationToken ct = default)
    {
        _logger.LogInformation("Connect using IPC - {VpnProtocol}", settings.VpnProtocol);
        var status = false;
        var connectionRequest = VpnConnectionServiceMapper.Map(settings, connectionId, connectionFlowId);

        if (VerifyManagerAvailability(_connectionManager))
        {
            _logger.LogInformation("Attempting IPC call - {VpnProtocol}", settings.VpnProtocol);
            // Marks the time-to-connect checkpoint just before the IPC call, keyed by the same
            // connection id that is sent in the request.
            _timeToConnectReporter.Mark(connectionId, TimeToConnectCheckpoint.ReceivedConnectAssistantStatusRequest);
            status = await _connectionManager.InvokeFirstOrDefault(
                client => client.Connect(connectionRequest), false, ct);

            VerifyGrpcCallSuccess(status);
        }

        return status;
    }


    public async Task Disconnect()
    {
        _logger.LogInformation("Disconnect using IPC");
        if (VerifyManagerAvailability(_connectionManager))
        {
            // Uses CancellationToken.None, so a disconnect cannot be cancelled by the caller. Its
            // result is only logged.
            var result = await _connectionManager
                .InvokeFirstOrDefault(client => client.Disconnect(), false, CancellationToken.None);

            VerifyGrpcCallSuccess(result);
        }
    }

    public async Task<VpnConnectionStatus> GetCurrentConnection()
    {
        ConnectionStatusResponse? status = null;
        if (VerifyManagerAvailability(_connectionManager))
        {
            // Null is the fallback, so a non-null response is what counts as success.
            status = await _connectionManager.InvokeFirstOrDefault(
                client => client.GetCurrentConnection(), null, CancellationToken.None);
            VerifyGrpcCallSuccess(status is not null);
        }

        // Empty covers three cases: an unavailable pipe, a failed call, and a service that reports
        // no connection.
        if (status?.Connection is null)
        {
            return VpnConnectionStatus.Empty;
        }

        var description = VpnConnectionServiceMapper.Map(status.Connection);
        return new VpnConnectionStatus(status.State, description,
            status?.Connection?.ConnectionId ?? Guid.Empty, status?.Connection?.ConnectionFlowId ?? Guid.Empty);
    }

    /// <summary>
    /// CallerMemberName fills in the calling method, so a failed Disconnect logs "Disconnect".
    /// </summary>
    private void VerifyGrpcCallSuccess(bool success, [CallerMemberName] string callerMethod = "")
    {
        if (!success)
        {
            _logger.LogWarning("On event: {CallerMethod}. IPC call failed", callerMethod);
        }
    }

    /// <summary>
    /// Only the service's pipe server name is checked. The caller argument is used only to name its
    /// type in the warning.
    /// </summary>
    private bool VerifyManagerAvailability<T>(IPipeCaller<T> caller, [CallerMemberName] string callerMethod = "")
        where T : class
    {
        if (_pipeAvailabilityChecker.IsAvailable(PipeServerNames.LorbeRelServiceServer))
        {
            return true;
        }

        _logger.LogWarning(
            "[NewPipes] On event: {CallerMethod}. {Type} exists: {ChannelExistsInMimir}",
            callerMethod,
            caller.GetType(),
            false);

        return false;
    }
}
