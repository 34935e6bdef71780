/*
 * Arms a one-shot timer whenever the VPN enters the Connecting state and reports a timeout error
 * if the state is still Connecting when the timer fires. Each status notification replaces the
 * cached status and is passed to the connection-limit tracker, and any other state stops the
 * timer. Exit nodes get 30 s; other servers get a per-protocol value from configuration, or 60 s
 * for unlisted protocols. When the timer fires and the flow never established a connection, the
 * limit tracker can ask to skip the timeout; auto-connect is then stopped and no error is
 * published.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Communication.Pipes;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Errors;
using LorbeRel.Service.Contracts.Models.Settings;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Vpn.Handlers
{
    internal class VpnConnectionTimeoutHandler
        : ILegacyEventHandler<VpnConnectionServiceStatusChanged>,
          INotificationHandler<VpnConnectionServiceStatusChanged>
    {
        private const string UnknownVpnType = "unknown";
        private readonly IPeriodicTask _connectionTimeoutTask;
        private readonly IMessagingBus _messagingBus;
        private readonly IEventFacade _eventFacade;
        private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
        private readonly IEventSource _events;
        private readonly IQuerySource _queries;
        private readonly IConnectionLimitTracker _connectionLimitTracker;
        private readonly IAutoConnector _autoConnector;
        private readonly ILogger<VpnConnectionTimeoutHandler> _logger;

        /// <summary>
        /// Holds the latest status written by Handle. The timer callback reads it when it fires, so
        /// it sees the state at fire time, not the state at the moment the timer was armed.
        /// </summary>
        private VpnConnectionStatus _currentStatus;

        public VpnConnectionTimeoutHandler(
            IPeriodicTaskFactory periodicTaskFactory,
            IMessagingBus messagingBus,
            IEventFacade eventFacade,
            IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
            ILogger<VpnConnectionTimeoutHandler> logger,
            IEventSource events,
            IQuerySource queries,
            IConnectionLimitTracker connectionLimitTracker,
            IAutoConnector autoConnector)
        {
            // The 1 ms interval is overwritten by SetInterval in StartConnectionTimeout before
            // every Start.
            _connectionTimeoutTask = periodicTaskFactory.CreateOneTime(TimeSpan.FromMilliseconds(1));
            _messagingBus = messagingBus;
            _eventFacade = eventFacade;
            _connectionFeatureConfig = connectionFeatureConfig;
            _events = events;
            _queries = queries;
            _connectionLimitTracker = connectionLimitTracker;
            _autoConnector = autoConnector;
            _logger = logger;

            _currentStatus = VpnConnectionStatus.Empty;
        }

        public Task Handle(VpnConnectionServiceStatusChanged notification, CancellationToken ct)
        {
            // Every notification is cached whatever its state, so a later timer callback always
            // works from the most recent one.
            _currentStatus = new VpnConnectionStatus(
                notification.State,
                notification.ServerDescription,
                notification.ConnectionId,
                notification.ConnectionFlowId);
            _connectionLimitTracker.SetCurrentStatus(_currentStatus);

            switch (notification.State)
            {
                // Each Connecting notification re-arms the timer, even a repeat for the same flow,
                // because StartConnectionTimeout stops the timer before starting it again.
                case VpnState.Connecting:
                    StartConnectionTimeout(notification.ServerDescription);
                    break;
                // Any other state, such as Connected or Disconnected, cancels a pending timeout.
                default:
                    _connectionTimeoutTask.Stop();
                    break;
            }
        
            return Task.CompletedTask;
        }

        private void StartConnectionTimeout(ServerDescription server)
        {
            // Exit-node connections use a fixed 30 s regardless of their protocol.
            var timeout = server.ServerConnectRelatedInfo.IsExitNode
                ? TimeSpan.FromSeconds(30)
                : GetTimeByProtocol(server);

            // Stopping first prevents a timer armed by an earlier Connecting notification from
            // firing with its old interval.
            _connectionTimeoutTask.Stop();
            _connectionTimeoutTask.SetInterval(timeout);

            _logger.LogInformation("Connection timeout set to {TimeoutInSeconds} seconds. {VpnProtocol}",
                timeout.TotalSeconds,
                server.ServerConnectRelatedInfo.CurrentVpnProtocol);

            _connectionTimeoutTask.Start(RaiseErrorIfNotConnected);
        }

        private TimeSpan GetTimeByProtocol(ServerDescription server)
        {
            var config = _connectionFeatureConfig.CurrentValue;
            // Config values are in seconds and read at call time. For example,
            // OpenVpnConnectionTimeout = 45 on an OpenVpnUdp server gives 45 s, while a protocol
            // not listed here gets 60 s.
            return server.ServerConnectRelatedInfo.CurrentVpnProtocol switch
            {
                VpnProtocol.ValsaLia => TimeSpan.FromSeconds(config.ValsaliaConnectionTimeout),
                VpnProtocol.OpenVpnTcp or VpnProtocol.OpenVpnUdp => TimeSpan.FromSeconds(config
                    .OpenVpnConnectionTimeout),
                VpnProtocol.Obfuscated or VpnProtocol.ObfuscatedXor =>
                    TimeSpan.FromSeconds(config.ObfuscatedConnectionTimeout),
                VpnProtocol.CalroRio or VpnProtocol.CalroRioXor => TimeSpan.FromSeconds(config
                    .CalroRioConnectionTimeout),
                _ => TimeSpan.FromSeconds(60)
            };
        }

        private async Task RaiseErrorIfNotConnected(CancellationToken ct)
        {
            // The state may have changed since the timer was armed, and only a flow still
            // Connecting at fire time counts as timed out.
            if (_currentStatus.State != VpnState.Connecting)
            {
                return;
            }

            // OperationCanceledException, PipeException and LorbeRelCoreException raised while
            // querying or publishing are swallowed, so they do not escape the timer callback.
            try
            {
                if (_currentStatus.Description.ServerConnectRelatedInfo.IsExitNode)
                {
                    // The returned task is passed to SafeIgnore rather than awaited, so the
                    // timeout handling continues without waiting on it.
                    _messagingBus.RaiseEvent(new MeshnetConnectionToDeviceFailureNotification()).SafeIgnore(_logger);
                }

                var wasConnectionEstablished = await WasConnectionEstablished(_currentStatus.ConnectionFlowId, ct).ConfigureAwait(false);
                // The limit tracker is consulted only when the flow never connected. A flow that
                // had connected earlier always gets the timeout error, whatever the tracker would
                // say.
                if (!wasConnectionEstablished && _connectionLimitTracker.ShouldSkipTimeout(_currentStatus))
                {
                    _autoConnector.StopAutoConnecting();

                    _logger.LogInformation(
                        "Skipping the connection timeout, connection flow {ConnectionFlowId} reached the connection limit",
                        _currentStatus.ConnectionFlowId);
                    return;
                }

                _logger.LogInformation(
                    "Connection timed out. Current VPN protocol: {VpnProtocol}",
                    _currentStatus.Description.ServerConnectRelatedInfo.CurrentVpnProtocol);

                // Publishes the timeout with zero duration and the state at fire time, which is
                // Connecting. wasConnectionEstablished tells consumers whether this flow had
                // connected before.
                await _eventFacade.Publish(new VpnManagerErrorOccurred(
                    VpnErrorType.Timeout,
                    TranslationKeys.VPNConnectionFailed.GetEnumValue(0),
                    _currentStatus.Description.ServerConnectRelatedInfo.CurrentVpnProtocol.ToString() ?? UnknownVpnType,
                    _currentStatus.Description,
                    _currentStatus.State,
                    TimeSpan.Zero,
                    _currentStatus.ConnectionId,
                    _currentStatus.ConnectionFlowId,
                    wasConnectionEstablished), ct).ConfigureAwait(false);

                // A second, payload-free timeout event follows on the event source, and only after
                // the error event has been published.
                await _events.Publish(new VpnConnectionTimeoutOccurred(), error => error.LastException, ct).ConfigureAwait(false);
            }
            catch (Exception exception)
                when (exception is OperationCanceledException or PipeException or LorbeRelCoreException)
            {
            }
        }

        /// <summary>
        /// Any failure of the query, not only the ones caught by the caller, is logged and treated
        /// as "not established".
        /// </summary>
        private async Task<bool> WasConnectionEstablished(Guid connectionFlowId, CancellationToken ct)
        {
            try
            {
                var response = await _queries.Query<ConnectionFlowContextRequest, ConnectionFlowContextResponse>(
                    new ConnectionFlowContextRequest { ConnectionFlowId = connectionFlowId },
                    error => error.LastException, ct).ConfigureAwait(false);
                return response.WasConnectionEstablished();
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, $"{nameof(ConnectionFlowContextRequest)} Query threw an exception");
                return false;
            }
        }
    }
}
