/*
 * Drives a VPN connection through an ICalroRioConnector and turns the connector's state and error
 * events into VpnStatus changes and error events for callers. Connect ensures wintun.dll is in
 * place, publishes Initializing, sends a request built from the connection and the current feature
 * flags, then stays pending until the cancellation token fires. On cancellation it asks the
 * connector to disconnect and waits up to five seconds for a Disconnected status, which
 * ChangeStatus signals by releasing a semaphore. An exception inside Connect raises ErrorOccurred,
 * requests a disconnect and clears routes and the virtual adapter.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.LorbeRel.Connection.CalroRio.Mappers;
using BrareVan.LorbeRel.LegacyConnection.Common.Mappers;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.CalroRio;
using BrareVan.CalroRio.Models;
using BrareVan.CalroRio.State;
using LorbeRel.Service.Contracts.Models.Settings;

namespace BrareVan.LorbeRel.Connection.CalroRio
{
    public class CalroRioManager : IVpnManager
    {
        private readonly ILogger<CalroRioManager> _logger;
        private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
        private readonly ICalroRioConnector _connector;
        private readonly WinTunInstaller _winTunInstaller;
        /// <summary>
        /// Reported in every status this class publishes; Connect also sends the same address as a
        /// string literal, so changing one without the other makes the reported and requested
        /// addresses differ.
        /// </summary>
        private readonly AssignedIpInformation _assignedIpInformation = new AssignedIpInformation(IPAddress.Parse("10.3.0.2"), IPAddress.IPv6None);
        public VpnStatus Status { get; private set; } = new VpnStatus("CalroRio");
        private readonly object _lock = new object();
        private readonly TimeSpan _timeToWaitForDisconnect = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Starts at count 0 with a maximum of 1, so a wait blocks until a Disconnected status
        /// releases it; it is not readonly because WaitForDisconnect replaces it before each wait.
        /// </summary>
        private SemaphoreSlim _disconnectSemaphore = new SemaphoreSlim(0, 1);

        public CalroRioManager(
            ILogger<CalroRioManager> logger,
            ICalroRioConnector connector,
            WinTunInstaller winTunInstaller,
            IOptionsMonitor<ConnectionFeatureConfig> featureConfig)
        {
            _winTunInstaller = winTunInstaller;
            _connector = connector;
            _logger = logger;
            _featureConfig = featureConfig;
            // Connector state and error events are forwarded as this manager's StatusChanged and
            // ErrorOccurred events.
            _connector.StateChanged += OnConnectorOnStateChanged;
            _connector.ErrorOccurred += OnConnectorOnErrorOccurred;
        }

        public event EventHandler<VpnStatusChangedEventArgs>? StatusChanged;

        public event EventHandler<VpnErrorOccurredEventArgs>? ErrorOccurred;

        public event EventHandler<VpnAnalyticsEventArgs>? AnalyticsEventRaised;

        public async Task Connect(VpnConnection connection, CancellationToken cancellationToken)
        {
            try
            {
                _winTunInstaller.EnsureWinTunInstalled();
                // The second argument is true whenever the previous status was anything but
                // Disconnected, for example when Connect is called while already Connected.
                ChangeStatus(this, new VpnStatus(VpnState.Initializing, Status.State != VpnState.Disconnected, connection, _assignedIpInformation));
                // Feature flags are read from CurrentValue at call time, so configuration changes
                // apply from the next Connect onward.
                WhisperConnectionRequest whisperConnectionRequest = new WhisperConnectionRequest(
                    connection.VpnConfig,
                    connection.UserName,
                    connection.Password,
                    "10.3.0.2",
                    connection.AdapterName,
                    connection.DnsHosts,
                    LogLevel,
                    _featureConfig.CurrentValue.IsCalroRioDefaultRouteNextHopOnLink,
                    _featureConfig.CurrentValue.IsBlockingIpSettingFlowEnabled,
                    _featureConfig.CurrentValue.IsDuplicateAddressDetectionDisabled);
                await _connector.Connect(whisperConnectionRequest);
                // Connect does not complete until the token is cancelled, so the task's lifetime
                // is the connection's lifetime.
                await WaitForDisconnect(cancellationToken);
            }
            catch (ResultException resultException)
            {
                // A ResultException, such as the driver installation failure from WinTunInstaller,
                // keeps its specific error code; any other exception is reported as Unknown.
                await HandleConnectCommandException(resultException, resultException.ErrorCode.ToVpnErrorType(), connection);
            }
            catch (Exception exception)
            {
                await HandleConnectCommandException(exception, VpnErrorType.Unknown, connection);
            }
        }

        public Task DeInitialize()
        {
            return Task.CompletedTask;
        }

        public async Task Reset()
        {
            await _connector.ClearRoutesAndVnic();
        }

        private async Task WaitForDisconnect(CancellationToken ct)
        {
            try
            {
                // A delay of -1 waits indefinitely; cancellation throws, the empty catch swallows
                // it, and the finally block then performs the disconnect.
                await Task.Delay(-1, ct);
            }
            catch
            {}
            finally
            {
                // A fresh semaphore is created before the disconnect request, so a count left over
                // from an earlier Disconnected status cannot end this wait early.
                _disconnectSemaphore = new SemaphoreSlim(0, 1);
                _connector.DisconnectFromVpnServer();
                // Returns false after five seconds with no Disconnected status; the result is
                // ignored, so Connect finishes either way.
                await _disconnectSemaphore.WaitAsync(_timeToWaitForDisconnect);
            }
        }

        private void OnConnectorOnStateChanged(object? sender, CalroRioStateChangedEventArgs args)
        {
            // Keeps the connection from the current status; an unmapped connector state throws
            // from the mapper inside the connector's event invocation.
            ChangeStatus(sender, new VpnStatus(args.State.MapToVpnState(), connection: Status.Connection, _assignedIpInformation));
        }

        private void ChangeStatus(object? sender, VpnStatus vpnStatus)
        {
            lock (_lock)
            {
                // Runs before Status is replaced, inside the lock, so the waiter in
                // WaitForDisconnect is released by the same Disconnected status that subscribers
                // receive.
                SafeReleaseDisconnectSemaphore(vpnStatus.State);
                _logger.LogDebug("Raising state change from {Sender} {State}", sender, vpnStatus.State);
                Status = vpnStatus;
                // Handlers run while the lock is held, so status updates and notifications from
                // different threads are delivered one at a time.
                StatusChanged?.Invoke(sender, new VpnStatusChangedEventArgs(vpnStatus, string.Empty));
            }
        }

        private void OnConnectorOnErrorOccurred(object? sender, CalroRioErrorOccurredEventArgs errorEvent)
        {
            // Unmapped error types throw ArgumentOutOfRangeException here, before anything is
            // logged or raised.
            var whisperErrorType = errorEvent.ErrorType.MapToWhisperErrorToVpnError();
            string errorString = $"CalroRio error. Type: {whisperErrorType.AsVpnErrorTypeString()}. Error Code: {(int)(whisperErrorType)}";
            _logger.LogError(errorString);
            RaiseVpnManagerError(sender,
                new VpnManagerError(errorEvent.ErrorType.MapToWhisperErrorToVpnError(),
                    errorString,
                    string.Empty),
                SafeGetConnection());
        }

        private void SafeReleaseDisconnectSemaphore(VpnState vpnState)
        {
            try
            {
                if (vpnState == VpnState.Disconnected)
                {
                    // Release past the maximum of 1 throws SemaphoreFullException, for example on
                    // two Disconnected statuses with no waiter; the empty catch ignores it.
                    _disconnectSemaphore.Release();
                }
            }
            catch { }
        }

        private VpnConnection? SafeGetConnection()
        {
            try
            {
                return Status.Connection;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Cannot get connection");
                return null;
            }
        }

        private async Task HandleConnectCommandException(
            Exception ex,
            VpnErrorType errorType,
            VpnConnection connection)
        {
            _logger.LogError(ex, "Failed to execute Connect command: {Message}", ex.Message);
            RaiseVpnManagerError(this, new VpnManagerError(errorType, ex.Message, ""), connection);
            // After the error is raised, the connector is told to disconnect and Reset clears its
            // routes and virtual adapter.
            _connector.DisconnectFromVpnServer();
            await Reset();
        }

        private void RaiseVpnManagerError(
            object? sender,
            VpnManagerError vpnManagerError,
            VpnConnection? connection)
        {
            // The event carries the state at the moment it is raised, not a state tied to the
            // error.
            ErrorOccurred?.Invoke(
                sender,
                new VpnErrorOccurredEventArgs(vpnManagerError, connection, Status.State, string.Empty, ""));
        }

        /// <summary>
        /// Fixed level passed to the connector in every connection request.
        /// </summary>
        private static LogLevel LogLevel => LogLevel.Information;
    }
}
