/*
 * Drives one VPN connection through the Telio connector and republishes its state, errors and
 * analytics as this manager's own events. Connect records the connection and server endpoint,
 * raises Initializing, optionally enables roaming prevention and sends the connect command. It
 * then waits until the token is cancelled, which triggers a disconnect. Connector state events
 * pass through OnStatusChanged, which drops events whose public key, and for VPN events also whose
 * endpoint, differ from the current configuration. Every status change goes through ChangeStatus
 * under a lock, which suppresses repeats. Failures inside Connect become error events and end in
 * DisconnectFromVPN.
 */
namespace BrareVan.LorbeRel.Connection.Telio;

using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using global::LorbeRel.Service.Contracts.Models.Settings;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Connection.Telio.EventArgs;
using BrareVan.LorbeRel.Connection.Telio.Management;
using BrareVan.LorbeRel.Connection.Telio.Management.Entities;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Error;
using BrareVan.LorbeRel.LegacyConnection.Common.Handlers;
using BrareVan.LorbeRel.LegacyConnection.Common.Mappers;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Exceptions;
using BrareVan.Liberation.OS.IniConfig;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using global::LorbeRel.Shared;

public class TelioManager : IVpnManager
{
    /// <summary>
    /// ChangeStatus replaces this as a whole. OnStatusChanged parses Status.Connection.VpnConfig,
    /// so event filtering depends on the connection carried by the latest status.
    /// </summary>
    public VpnStatus Status { get; set; } = new VpnStatus("Telio");
    private readonly ITelioConnector _telioConnector;
    private readonly IVpnManagerErrorHandler _vpnManagerErrorHandler;
    private readonly ILogger<TelioManager> _logger;
    private readonly IServerRoamingPrevention _serverRoamingPrevention;
    private readonly IServerIpProvider _serverIpProvider;
    private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig;

    /// <summary>
    /// Latches whether Connect turned roaming prevention on. Deactivation and the per-endpoint
    /// Disconnect call follow this flag, not the live feature setting, so a setting change
    /// mid-connection does not unbalance them.
    /// </summary>
    private bool _serverRoamingPreventionActive;

    private VpnConnection? _connection;
    /// <summary>
    /// Makes the compare, state update and event raise in ChangeStatus one step, since connector
    /// callbacks and Connect can both change status.
    /// </summary>
    private readonly object _lock = new();
    private System.Net.IPEndPoint? _connectionEndPoint;

    public event EventHandler<VpnStatusChangedEventArgs>? StatusChanged;
    public event EventHandler<VpnErrorOccurredEventArgs>? ErrorOccurred;
    public event EventHandler<VpnAnalyticsEventArgs>? AnalyticsEventRaised;

    public TelioManager(ITelioConnector telioConnector,
        IVpnManagerErrorHandler vpnManagerErrorHandler,
        ITelioAnalytics telioAnalytics,
        IOptionsMonitor<LorbeRelServiceFeatureConfig> serviceFeatureConfig,
        ILoggerFactory loggerFactory,
        IServerRoamingPrevention serverRoamingPrevention,
        IServerIpProvider serverIpProvider)
    {
        _logger = loggerFactory.CreateLogger<TelioManager>();

        _telioConnector = telioConnector;
        _vpnManagerErrorHandler = vpnManagerErrorHandler;

        // The connector and the error handler hold these handlers from here on; this class never
        // detaches them.
        _telioConnector.StateChanged += OnStatusChanged;
        _vpnManagerErrorHandler.ErrorOccurred += RaiseVpnError;
        _telioConnector.ErrorOccurred += HandleTelioError;

        _serviceFeatureConfig = serviceFeatureConfig;
        _serverRoamingPrevention = serverRoamingPrevention;
        _serverIpProvider = serverIpProvider;
        telioAnalytics.AnalyticsEventRaised += ForwardAnalyticsWithCapturedStatus;
    }

    /// <summary>
    /// Attaches the Status current at forwarding time to each Telio analytics event and keeps the
    /// original sender.
    /// </summary>
    private void ForwardAnalyticsWithCapturedStatus(object? sender, TelioAnalyticsEventArgs e)
    {
        var vpnAnalyticsEventArgs = new VpnAnalyticsEventArgs(e.AnalyticsType, e.Value, this.Status);
        AnalyticsEventRaised?.Invoke(sender, vpnAnalyticsEventArgs);
    }

    public async Task Connect(VpnConnection connection, CancellationToken ct)
    {
        try
        {
            _connection = connection;
            // This is null when the config has no parseable endpoint. The null is still passed to
            // ActivatePrevention and later to the roaming Disconnect call.
            _connectionEndPoint = _serverIpProvider.GetServerIPEndPoint(_connection.VpnConfig);
            _logger.LogInformation("Connecting to server using Telio manager");
            // GetAssignedIpInformation returns null for a missing or unparseable Address entry, so
            // Initializing may carry no IP information.
            ChangeStatus(new VpnStatus(VpnState.Initializing, connection, GetAssignedIpInformation(connection.VpnConfig)));
            // CurrentValue is read once per Connect. The outcome is stored in
            // _serverRoamingPreventionActive for the rest of the connection.
            if (_serviceFeatureConfig.CurrentValue.WireGuardRoamingPreventionEnabled)
            {
                _serverRoamingPreventionActive = true;
                _serverRoamingPrevention.ActivatePrevention(_connectionEndPoint);
            }
            else
            {
                _serverRoamingPreventionActive = false;
            }

            await _telioConnector.SendConnectCommand(connection, ct);
            // This returns only after the token is cancelled. WaitForDisconnect handles the
            // disconnect itself and swallows its own cancellation.
            await WaitForDisconnect(connection, ct);
        }
        catch (OperationCanceledException)
        {
            _logger.LogWarning("Connect cancelled before completion");
            DisconnectFromVPN();
        }
        catch (TelioDeInitializedException e)
        {
            HandleTelioDeinitializeException(connection, e);
            DisconnectFromVPN();
        }
        catch (ResultException exception)
        {
            _logger.LogError(exception, "Failed to connect {Message}", exception.Message);
            var telioVersion = _telioConnector.TelioVersion;
            var telioError = _telioConnector.LastTelioError();
            _vpnManagerErrorHandler.HandleAndRaiseError(ErrorCodeToVpnErrorTypeMapper.ToVpnErrorType(exception.ErrorState.ErrorCode),
                connection,
                new InnerErrorInfo(telioError, telioVersion, exception.ErrorState.Message));
            DisconnectFromVPN();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to connect {Message}", ex.Message);
            // Only TelioFailedException supplies its own error type. Any other exception is
            // reported as UnknownError.
            RaiseVpnManagerError(new VpnManagerError((ex as TelioFailedException)?.ErrorType ?? VpnErrorType.UnknownError, ex.Message),
                connection,
                _telioConnector.TelioVersion);
            DisconnectFromVPN();
        }
    }

    public Task Reset()
    {
        // Stops and cleans the adapter and turns roaming prevention off. Status is not changed and
        // no event is raised.
        var result = _telioConnector.StopAndCleanAdapter();
        if (_serverRoamingPreventionActive)
        {
            _serverRoamingPrevention.DeactivatePrevention();
            _serverRoamingPreventionActive = false;
        }
        return result;
    }

    public async Task DeInitialize()
    {
        await _telioConnector.Deinitialize();
    }

    private async Task WaitForDisconnect(VpnConnection connection, CancellationToken ct)
    {
        try
        {
            try
            {
                // This waits until cancellation. The catch swallows that cancellation, so the
                // finally block runs the disconnect sequence without rethrowing.
                await Task.Delay(Timeout.Infinite, ct);
            }
            catch
            {
                // Canceled
            }
        }
        finally
        {
            _logger.LogInformation("Connection cancelled");
            // Disconnecting is raised before the command is sent, so listeners see the transition
            // even when sending fails.
            ChangeStatus(Status.Disconnecting());

            try
            {
                await _telioConnector.SendDisconnectCommand();
            }
            catch (TelioDeInitializedException e)
            {
                // A deinitialized connector is reported as an error here, but the status still
                // stays at Disconnecting unless the check below applies.
                HandleTelioDeinitializeException(connection, e);
            }

            // Only exit-node connections are moved to Disconnected here. For other connections
            // this method leaves the status at Disconnecting.
            if (Status.Connection.ExitNodeConnection)
            {
                ChangeStatus(Status.Disconnected());
            }
        }
    }

    private void ChangeStatus(VpnStatus vpnStatus)
    {
        lock (this._lock)
        {
            // A repeated state is dropped: a second Connected from the connector raises no event
            // and no success analytics. The null-conditional lets the first change through when
            // Status is null.
            if (Status?.State == vpnStatus.State)
            {
                return;
            }
            if (vpnStatus.State == VpnState.Connected)
            {
                AnalyticsEventRaised?.Invoke(this, new VpnAnalyticsEventArgs(LiberationVpnAnalyticsEventType.TelioConnectionSuccess, "valsalia_connection", vpnStatus));
            }
            if (vpnStatus.State == VpnState.Disconnected)
            {
                // Roaming prevention receives the endpoint before the field is cleared on the next
                // lines.
                if (_serverRoamingPreventionActive)
                {
                    _serverRoamingPrevention.Disconnect(_connectionEndPoint);
                }
                _connection = null;
                _connectionEndPoint = null;
            }
            _logger.LogDebug("Raising state change {State}", vpnStatus.State);
            Status = vpnStatus;
            // The event is raised while the lock is held. A handler changing status from another
            // thread waits; on the same thread it re-enters, because Monitor locks are reentrant.
            StatusChanged?.Invoke(this, new VpnStatusChangedEventArgs(vpnStatus, _telioConnector.TelioVersion));
        }
    }

    private void HandleTelioDeinitializeException(VpnConnection connection, TelioDeInitializedException ex)
    {
        _logger.LogError(ex, "Failed to execute command: {Message}", ex.Message);
        RaiseVpnManagerError(new VpnManagerError(VpnErrorType.FailedToSendTelioCommandTelioDeinitialized, ex.Message),
            connection,
            _telioConnector.TelioVersion);
    }

    /// <summary>
    /// The public key and the endpoint string must both match, ignoring case. An event with the
    /// current key but a different endpoint is ignored.
    /// </summary>
    private bool ShouldHandleVpnStatus(BrareVan.Liberation.OS.IniConfig.IniConfig iniConfigCurrentConnection, TelioEventArgs connectionEvent)
    {
        if (!iniConfigCurrentConnection.PublicKey().EqualsIgnoringCase(connectionEvent.PublicKey)
            || !iniConfigCurrentConnection.Endpoint().EqualsIgnoringCase(connectionEvent.Endpoint))
        {
            _logger.LogDebug("Current public key {CurrentPublicKey} or {CurrentEndpoint} differs from event ->>> {PublicKey}, {Endpoint} --- {State}",
                iniConfigCurrentConnection.PublicKey(), iniConfigCurrentConnection.Endpoint(), connectionEvent.PublicKey, connectionEvent.Endpoint, connectionEvent.State);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Compares only the public key, so the endpoint does not matter for this check.
    /// </summary>
    private bool ShouldHandleMeshnetPeerStatus(BrareVan.Liberation.OS.IniConfig.IniConfig iniConfigCurrentConnection, TelioEventArgs connectionEvent)
    {
        if (!iniConfigCurrentConnection.PublicKey().EqualsIgnoringCase(connectionEvent.PublicKey))
        {
            _logger.LogDebug("Current exit peer publicKey {CurrentPublicKey} differs from event ->>> {PublicKey} --- {State}",
                iniConfigCurrentConnection.PublicKey(), connectionEvent.PublicKey, connectionEvent.State);
            return false;
        }

        return true;
    }

    private void OnStatusChanged(object? sender, TelioEventArgs connectionEvent)
    {
        // The config comes from the current Status. After a new connection is stored, events from
        // the previous server stop matching.
        var iniConfigCurrentConnection = IniConfigParser.Parse(Status.Connection.VpnConfig);
        // A VPN event must pass the key-and-endpoint check and then the key-only check below. Any
        // other event faces only the key check.
        if (connectionEvent.IsVPN && !this.ShouldHandleVpnStatus(iniConfigCurrentConnection, connectionEvent))
        {
            return;
        }

        if (!this.ShouldHandleMeshnetPeerStatus(iniConfigCurrentConnection, connectionEvent))
        {
            return;
        }

        _logger.LogDebug("Handling status from manager ->>> {PublicKey} --- {State}", connectionEvent.PublicKey, connectionEvent.State);
        // Only the state changes. The connection and assigned IP information are carried over from
        // the current status.
        ChangeStatus(new VpnStatus(connectionEvent.State, Status.Connection, Status.AssignedIpInformation));
    }

    private void DisconnectFromVPN()
    {
        // The returned tasks are not awaited, so Disconnected can be raised before the connector
        // finishes. _serverRoamingPreventionActive stays true here, so ChangeStatus still calls
        // the per-endpoint Disconnect after DeactivatePrevention.
        _telioConnector.SendDisconnectCommand();
        _telioConnector.StopAndCleanAdapter();
        if (_serverRoamingPreventionActive)
        {
            _serverRoamingPrevention.DeactivatePrevention();
        }
        ChangeStatus(Status.Disconnected());
    }

    /// <summary>
    /// Returns the Address entry as the IPv4 part, with IPv6None as the IPv6 part. A missing entry,
    /// or a value IPAddress.Parse rejects, is logged and yields null.
    /// </summary>
    private AssignedIpInformation? GetAssignedIpInformation(string vpnConfig)
    {
        try
        {
            string? addressLine = IniConfigParser.Parse(vpnConfig).AdapterAddress();

            if (!addressLine.IsNullOrWhiteSpace())
            {
                var ipv4Address = IPAddress.Parse(addressLine);
                return new AssignedIpInformation(ipv4Address, IPAddress.IPv6None);
            }

            _logger.LogError("Failed to get ValsaLia IP information, because addressLine is null");
            return null;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to get ValsaLia IP information");
        }

        return null;
    }

    /// <summary>
    /// Handles connector errors raised through the event rather than through Connect's catch
    /// blocks. It uses the same code mapping and inner error details, reported against the stored
    /// _connection.
    /// </summary>
    private void HandleTelioError(object? sender, ResultException e)
    {
        var telioVersion = _telioConnector.TelioVersion;
        var telioError = _telioConnector.LastTelioError();
        _vpnManagerErrorHandler.HandleAndRaiseError(ErrorCodeToVpnErrorTypeMapper.ToVpnErrorType(e.ErrorState.ErrorCode),
            this._connection!,
            new InnerErrorInfo(telioError, telioVersion, e.ErrorState.Message));
    }

    /// <summary>
    /// Reports the manager's current state with the error and passes an empty string as the inner
    /// error.
    /// </summary>
    private void RaiseVpnManagerError(VpnManagerError vpnManagerError, VpnConnection connection, string telioVersion)
    {
        ErrorOccurred?.Invoke(this, new VpnErrorOccurredEventArgs(vpnManagerError,
            connection,
            Status.State,
            telioVersion,
            ""));
    }

    /// <summary>
    /// Re-raises errors from the error handler, keeping their sender, connection, version and inner
    /// error and adding the current state.
    /// </summary>
    private void RaiseVpnError(object? sender, VpnManagerErrorEventArgs vpnManagerError)
    {
        ErrorOccurred?.Invoke(sender, new VpnErrorOccurredEventArgs(vpnManagerError.VpnManagerError,
            vpnManagerError.Connection,
            Status.State,
            vpnManagerError.ManagerVersion,
            vpnManagerError.InnerError));
    }
}
