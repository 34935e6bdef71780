/*
 * Drives VPN connect and disconnect requests to a remote VPN service and turns that service's
 * state and error callbacks into events published on the in-process event facades. Connect records
 * the session-based connection and flow IDs, then either forwards the request or, when the service
 * is not ready or refuses it, parks the settings in _retrySettings so OnServiceStatusChanged can
 * replay them once the service reports ready. Incoming state changes are filtered against the last
 * active connection ID, so stale notifications from an earlier connection are dropped unless they
 * belong to a reconnect. The MQTT notification channel is shut down before each connect attempt
 * and reopened once a connection settles, fails or is parked.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.InProcess.Legacy;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Settings;
using BrareVan.LorbeRel.Common;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Events;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Session;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.Vpn.Services
{
    internal class VpnConnectionService : IVpnConnectionService
    {
        /// <summary>
        /// Taken only by OnServiceStatusChanged, so two status notifications cannot both replay the
        /// parked settings at the same time; Connect and Disconnect do not take it.
        /// </summary>
        private readonly AsyncLock _lock = new();
        private readonly global::LorbeRel.Core.Interfaces.Session.ISessionManagerClient _localSessionManager;
        private readonly ILogger<VpnConnectionService> _logger;
        private readonly IEventFacade _eventFacade;
        private readonly ILegacyEventFacade _legacyEventFacade;
        private readonly IServiceHealthChecker _serviceHealthChecker;
        private readonly IVpnServiceRemote _vpnServiceRemote;
        private readonly INotificationCenterClient _notificationCenterClient;
        private readonly IQuerySource _queries;

        /// <summary>
        /// The IDs of the connection this client last asked for or adopted; the state handler
        /// compares incoming notification IDs against the connection ID to discard late events, and
        /// both are attached to synthetic error and disconnect events.
        /// </summary>
        private Guid _lastActiveConnectionId = Guid.Empty;
        private Guid _lastActiveConnectionFlowId = Guid.Empty;

        /// <summary>
        /// Non-null means a connect request is parked until the service becomes ready; every path
        /// that starts a fresh connect, cancels one or disconnects resets it to null.
        /// </summary>
        private VpnConnectionSettings? _retrySettings;
        /// <summary>
        /// Cancellation token of the parked request, reused when OnServiceStatusChanged replays it.
        /// </summary>
        private CancellationToken _retryToken;

        public VpnConnectionService(
            global::LorbeRel.Core.Interfaces.Session.ISessionManagerClient localSessionManager,
            IEventFacade eventFacade,
            ILegacyEventFacade legacyEventFacade,
            IServiceHealthChecker serviceHealthChecker,
            IVpnServiceRemote vpnServiceRemote,
            INotificationCenterClient notificationCenterClient,
            ILogger<VpnConnectionService> logger,
            IQuerySource queries)
        {
            _localSessionManager = localSessionManager;
            _eventFacade = eventFacade;
            _legacyEventFacade = legacyEventFacade;
            _serviceHealthChecker = serviceHealthChecker;
            _vpnServiceRemote = vpnServiceRemote;
            _notificationCenterClient = notificationCenterClient;
            _logger = logger;
            _queries = queries;

            // Subscribed for the lifetime of the object; no unsubscribe appears in this class.
            _vpnServiceRemote.VpnErrorOccurredEvent += RaiseVPNServiceRemoteOnVPNErrorOccurred;
            _vpnServiceRemote.VpnStateChangedEvent += RaiseVPNServiceRemoteOnVPNStateChanged;
        }

        public async Task OnServiceStatusChanged(ServiceStatusChangedArguments e, CancellationToken cancellationToken)
        {
            using var localLock = await _lock.LockAsync();

            // Replays only when the service is now ready and a request was parked by
            // SetRetrySettings; otherwise the status change is ignored.
            if (_serviceHealthChecker.IsServiceReady && _retrySettings is not null)
            {
                _logger.LogInformation("Resuming connection after service status changed...");

                _lastActiveConnectionId = Guid.NewGuid();
                _lastActiveConnectionFlowId = Guid.NewGuid();

                // Connect clears _retrySettings at its start, so a replay that fails again
                // re-parks through SetRetrySettings rather than looping here.
                await Connect(_retrySettings.Value, _retryToken);
            }
        }

        private async void RaiseVPNServiceRemoteOnVPNErrorOccurred(object sender, ConnectionErrorOccurredArgs e)
        {
            // Resolved before the error is published so subscribers can tell a failure during
            // setup from a drop of an established tunnel.
            var connectionWasEstablished = await WasConnectionEstablished(e.ConnectionFlowId);

            VpnManagerErrorOccurred vpnManagerErrorArg = new(
                e.Error.ErrorType,
                e.Error.ErrorMessage,
                e.ServerDescription.ServerConnectRelatedInfo.CurrentVpnProtocol.ToString(),
                e.ServerDescription,
                e.State,
                e.VpnConnectionDuration,
                e.ConnectionId,
                e.ConnectionFlowId,
                connectionWasEstablished,
                e.VPNProviderVersion,
                e.InnerError,
                e.Log,
                e.LeakFixInProgress,
                e.LastError);

            // Published fire-and-forget, so this handler does not wait for subscribers before
            // checking status.
            _eventFacade.PublishAndForget(vpnManagerErrorArg);
            _logger.LogInformation("VpnManagerErrorOccurred: {errorMessage}", vpnManagerErrorArg.ErrorMessage);

            try
            {
                var status = await Status();
                // When the current status has no server (for example, the service was unavailable
                // and Empty came back), no later Disconnected state will arrive from the remote,
                // so one is synthesised here from the error's data.
                if (!status.HasServerValue)
                {
                    _logger.LogInformation("Disconnecting after error. [CID: {connectionId}] [CFID: {connectionFlowId}]",
                        e.ConnectionId, e.ConnectionFlowId);

                    var abstractVpnConnectionStatusChanged = new VpnConnectionServiceStatusChanged(
                        e.ServerDescription,
                        VpnState.Disconnected,
                        e.VpnConnectionDuration,
                        e.ConnectionId,
                        e.ConnectionFlowId,
                        DateTimeOffset.UtcNow,
                        e.VPNProviderVersion,
                        e.IsReconnecting);

                    _eventFacade.PublishAndForget(new VpnConnectionStatusQueueItem(abstractVpnConnectionStatusChanged));
                }

                // Reopens MQTT after any error; if Status throws, the catch below logs it and MQTT
                // stays closed.
                ConnectMqtt(_logger);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Service returned an error. ");
            }
        }

        private async Task<bool> WasConnectionEstablished(Guid connectionFlowId)
        {
            try
            {
                // Queries the connection-flow context by flow ID; a null response, or any
                // exception, yields false so the caller always gets a value.
                var response = await _queries.Query<ConnectionFlowContextRequest, ConnectionFlowContextResponse>(
                    new ConnectionFlowContextRequest { ConnectionFlowId = connectionFlowId },
                    err => err.LastException, CancellationToken.None)
                    .ConfigureAwait(false);

                return response?.WasConnectionEstablished() ?? false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ConnectionFlowContextRequest Query threw an exception.");
                return false;
            }
        }

        private void RaiseVPNServiceRemoteOnVPNStateChanged(object sender, ConnectionStateChangedArgs e)
        {
            _logger.LogInformation($"RaiseVPNServiceRemoteOnVPNStateChanged " +
                $"{e.ServerDescription.ServerConnectRelatedInfo.CurrentVpnProtocol}, " +
                $"IsReconnecting: {e.IsReconnecting}");

            var connectionServiceStatus = new VpnConnectionServiceStatusChanged(
                e.ServerDescription,
                e.State,
                e.VpnConnectionDuration,
                e.ConnectionId,
                e.ConnectionFlowId,
                e.Timestamp,
                e.VPNProviderVersion,
                e.IsReconnecting);

            var message = string.Join(" | ",
                        $"VpnConnectionServiceStatus changed - {connectionServiceStatus.State}. Server: {connectionServiceStatus.ServerDescription}",
                        $"Notification ids: [CID: {e.ConnectionId}] [CFID: {e.ConnectionFlowId}]",
                        $"Last active ids: [CID: {_lastActiveConnectionId}] [CFID: {_lastActiveConnectionFlowId}]");

            _logger.LogInformation(message);

            // Drops a notification only when both IDs are known, differ, and the remote is not
            // reconnecting. Example: last active CID A, event CID B, IsReconnecting false gives
            // ignored; the same event with IsReconnecting true, or with either ID empty, passes
            // through.
            if (_lastActiveConnectionId != connectionServiceStatus.ConnectionId
                    && _lastActiveConnectionId != Guid.Empty
                    && connectionServiceStatus.ConnectionId != Guid.Empty
                    && !connectionServiceStatus.IsReconnecting)
            {
                _logger.LogInformation("State {state} ignored due to CID mismatch (not reconnecting)!", connectionServiceStatus.State);
                return;
            }

            // Operator precedence reads as Connected || (Disconnected && !IsReconnecting): MQTT
            // reopens once the tunnel is up or truly down, but not during a reconnect's transient
            // Disconnected.
            if (e.State == VpnState.Connected || e.State == VpnState.Disconnected && !connectionServiceStatus.IsReconnecting)
            {
                _logger.LogInformation("Connecting to MQTT");
                ConnectMqtt(_logger);
            }

            _logger.LogInformation("Publishing VpnConnectionStatusQueueItem");
            _eventFacade.PublishAndForget(new VpnConnectionStatusQueueItem(connectionServiceStatus));
        }

        public async Task Connect(VpnConnectionSettings vpnConnectionSettings, CancellationToken ct = default)
        {
            try
            {
                // MQTT is closed before the tunnel changes; it is reopened by SetRetrySettings,
                // the state handler or the error handler.
                await DisconnectMqtt().ConfigureAwait(false);
                // Fresh IDs come from the session manager, overwriting any set earlier; the second
                // call passes true for the flow ID.
                _lastActiveConnectionId = await _localSessionManager.GetSession().ConfigureAwait(false);
                _lastActiveConnectionFlowId = await _localSessionManager.GetSession(true).ConfigureAwait(false);
                // Token is stored before the readiness check so a parked request can later be
                // replayed with the caller's cancellation.
                _retryToken = ct;
                _retrySettings = null;

                _logger.LogWarning("Connecting to {serverDescription} via {vpnProtocol} [CID: {lastActiveConnectionId}] [CFID: {lastActiveConnectionFlowId}]",
                    vpnConnectionSettings.ServerDescription,
                    vpnConnectionSettings.VpnProtocol,
                    _lastActiveConnectionId,
                    _lastActiveConnectionFlowId);

                // Checked after the IDs are refreshed, so a cancelled call still reaches the catch
                // below with current IDs for the synthetic Disconnected event.
                ct.ThrowIfCancellationRequested();
                if (!_serviceHealthChecker.IsServiceReady)
                {
                    SetRetrySettings(vpnConnectionSettings);
                    return;
                }

                var isConnectionRequestSuccessful = await _vpnServiceRemote
                    .Connect(vpnConnectionSettings, _lastActiveConnectionId, _lastActiveConnectionFlowId, ct)
                    .ConfigureAwait(false);

                // A rejected request is parked exactly like a not-ready service and will be
                // replayed on the next ready status.
                if (!isConnectionRequestSuccessful)
                {
                    SetRetrySettings(vpnConnectionSettings);
                }
            }
            catch (PipeException)
            {
                // Pipe failures and core exceptions are not rethrown; they are turned into a
                // synthetic ServerConnectionRequestFailed error through the same handler the
                // remote uses.
                RaiseVpnOnError("MelranexClientGrpcException");
            }
            catch (LorbeRelCoreException ex)
            {
                // Appends the inner exception's message on a new line when there is one, so the
                // reported text carries both levels.
                var message = ex.Message + (ex.InnerException != null ? Environment.NewLine + ex.InnerException.Message : string.Empty);
                RaiseVpnOnError(message);
            }
            catch (OperationCanceledException)
            {
                // The requested protocol is written into the server description first so the
                // Disconnected event reports the protocol that was being attempted.
                vpnConnectionSettings.ServerDescription.ServerConnectRelatedInfo.CurrentVpnProtocol = vpnConnectionSettings.VpnProtocol;
                _legacyEventFacade.PublishLegacy(new
                    VpnConnectionServiceStatusChanged(
                        vpnConnectionSettings.ServerDescription,
                        VpnState.Disconnected,
                        TimeSpan.Zero,
                        _lastActiveConnectionId,
                        _lastActiveConnectionFlowId,
                        DateTimeOffset.UtcNow), CancellationToken.None);

                _retrySettings = null;

                // Cancellation is the one failure rethrown to the caller, after the UI has been
                // told the attempt ended and any parked retry has been cleared.
                throw;
            }
        }

        private void SetRetrySettings(VpnConnectionSettings vpnConnectionSettings)
        {
            // Parks the request and reopens MQTT, since no connection attempt is in flight any
            // more.
            _retrySettings = vpnConnectionSettings;

            _logger.LogInformation("Service not ready yet. Interrupting connection attempt and waiting.");
            ConnectMqtt(_logger);
        }

        public async Task Disconnect()
        {
            _logger.LogInformation("Disconnect called [CID: {lastActiveConnectionId}] [CFID: {lastActiveConnectionFlowId}]",
                    _lastActiveConnectionId, _lastActiveConnectionFlowId);

            // With the service not ready, the parked request never reached the remote, so there is
            // nothing to tear down there; the pending retry is dropped and a Disconnected event is
            // published locally instead.
            if (!_serviceHealthChecker.IsServiceReady && _retrySettings is not null)
            {
                _logger.LogInformation("Service is still not ready, cancelling pending retry.");

                _retrySettings.Value.ServerDescription.ServerConnectRelatedInfo.CurrentVpnProtocol = _retrySettings.Value.VpnProtocol;
                _legacyEventFacade.PublishLegacy(new
                    VpnConnectionServiceStatusChanged(
                        _retrySettings.Value.ServerDescription,
                        VpnState.Disconnected,
                        TimeSpan.Zero,
                        _lastActiveConnectionId,
                        _lastActiveConnectionFlowId,
                        DateTimeOffset.UtcNow), CancellationToken.None);

                _retrySettings = null;

                return;
            }

            try
            {
                // Cleared before the remote call so a later ready status cannot replay a connect
                // the user has just cancelled.
                _retrySettings = null;
                await DisconnectMqtt();
                await _vpnServiceRemote.Disconnect();
            }
            catch (PipeException ex)
            {
                _logger.LogError(ex, "Error while disconnecting. ");
            }
            catch (LorbeRelCoreException ex)
            {
                _logger.LogError(ex, "Error while disconnecting. ");
            }
        }

        public async Task<VpnConnectionStatus> GetConnectionStatus(bool updateConnectionIDs = false)
        {
            try
            {
                // Returns Empty without calling the remote unless the last known service status is
                // Inactive or Active.
                if (!IsServiceAvailable())
                {
                    return VpnConnectionStatus.Empty;
                }

                var connectionStatus = await _vpnServiceRemote.GetCurrentConnection();

                // When asked, the client adopts the remote's current IDs so later state
                // notifications for that connection pass the ID filter in the state handler, and
                // subscribers are asked to resync to that connection.
                if (updateConnectionIDs)
                {
                    _eventFacade.PublishAndForget(new VpnConnectionIntentSynchronizationRequested(
                        connectionStatus.ConnectionId));

                    _lastActiveConnectionFlowId = connectionStatus.ConnectionFlowId;
                    _lastActiveConnectionId = connectionStatus.ConnectionId;
                }

                return connectionStatus;
            }
            catch (Exception ex) when (IsTransferException(ex))
            {
                throw WrapCoreException(ex);
            }
        }

        private bool IsServiceAvailable()
        {
            // Inactive still counts as reachable; every other status is treated as unavailable.
            switch (_serviceHealthChecker.LastServiceStatus)
            {
                case ServiceStatus.Inactive:
                case ServiceStatus.Active:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Replaces both tracked IDs with the session manager's current values, the same pair
        /// Connect would use.
        /// </summary>
        public async Task ResetSessionIds()
        {
            _lastActiveConnectionId = await _localSessionManager.GetSession();
            _lastActiveConnectionFlowId = await _localSessionManager.GetSession(true);
        }

        private void RaiseVpnOnError(string message)
        {
            // Reuses the remote error handler with a placeholder server description and a zero
            // duration, so local failures travel the same publish, status-check and MQTT path as
            // remote ones.
            RaiseVPNServiceRemoteOnVPNErrorOccurred(
                this,
                new(new(VpnErrorType.ServerConnectionRequestFailed, message),
                    new(),
                    _lastActiveConnectionId,
                    _lastActiveConnectionFlowId,
                    VpnState.Disconnected,
                    TimeSpan.Zero));
        }

        public Task<VpnConnectionStatus> Status(bool updateConnectionIDs = false)
        {
            return GetConnectionStatus(updateConnectionIDs);
        }

        private void ConnectMqtt(ILogger<VpnConnectionService> logger)
        {
            // Started without awaiting; SafeIgnore receives the logger so failures of the MQTT
            // connect do not reach the caller.
            _notificationCenterClient.ConnectMqtt().SafeIgnore(logger);
        }

        private async Task DisconnectMqtt()
        {
            await _notificationCenterClient.DisconnectMqtt();
        }

        private static bool IsTransferException(Exception ex)
        {
            // A communication, timeout or API-communication failure counts as a transfer error.
            return ex is CommunicationException ||
                   ex is TimeoutException ||
                   CommonExceptionsHelper.IsApiCommunicationException(ex);
        }
        private static LorbeRelCoreException WrapCoreException(Exception innerException)
        {
            // Throws the translated core exception itself with the original as inner exception, so
            // the caller's throw expression is never reached.
            throw new LorbeRelCoreException(Translations.CommunicationWithTheLorbeRelProcessFailed, innerException);
        }
    }
}
