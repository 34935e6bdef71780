/*
 * Drives a Telio VPN session. Connect records the connection and server endpoint, publishes
 * Connecting, and optionally installs a firewall rule against WireGuard server roaming. It then
 * sends the connect command and polls every 500 ms until the token is cancelled. Connector status
 * events pass key and endpoint filters before reaching ChangeStatus, which applies transitions
 * under a lock, drops repeats of the current state, and clears the stored connection on
 * Disconnected. Errors from the connector, the error handler and Connect's own exceptions all
 * surface as ErrorOccurred events. Server endpoints disconnected within the last nine minutes are
 * kept and passed to the roaming rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.Telio.EventArgs;
using Liberation.Vpn.Telio.Handlers;
using Liberation.Vpn.Telio.Management;
using Liberation.Vpn.Telio.Management.Entities;
using Liberation.Vpn.Telio.Management.Interfaces;
using Liberation.Vpn.VPN;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.Liberation.Network.Firewall;
using BrareVan.Liberation.OS.IniConfig;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Shared;

namespace Liberation.Vpn.Telio;

public class TelioManager : IVpnManager
{
    public event EventHandler<VpnStatusChangedEventArgs>? StatusChanged;
    public event EventHandler<VpnErrorOccurredEventArgs>? ErrorOccurred;

    /// <summary>
    /// Subscriptions are forwarded directly to the analytics object, so handlers are held there and
    /// not in this class.
    /// </summary>
    public event EventHandler<VpnAnalyticsEventArgs>? AnalyticsEventRaised
    {
        add => _telioAnalytics.AnalyticsEventRaised += value;
        remove => _telioAnalytics.AnalyticsEventRaised -= value;
    }

    public VpnStatus Status { get; set; } = new("Telio");
    public DateTime ConnectionInitiationTime { get; private set; }

    /// <summary>
    /// Held by ChangeStatus so that comparing, assigning Status and raising StatusChanged happen as
    /// one step, whether triggered by connector callbacks or by the Connect flow.
    /// </summary>
    private readonly object _lock = new();

    private readonly ITelioConnector _telioConnector;
    private readonly IHandleTelioErrors _handleTelioErrors;
    private readonly ITelioAnalytics _telioAnalytics;

    private readonly ILogger _memoryLogger;
    private readonly ILogger _fileLogger;
    private readonly ILorbeRelServiceFeatureConfig _serviceFeatureConfig;
    /// <summary>
    /// Tells Disconnect, DisconnectFromVPN and a Disconnected transition whether Connect installed
    /// the roaming rule, so they know to remove it or record the endpoint.
    /// </summary>
    private bool _serverRoamingPreventionActive = false;
    private struct ConnectionEndpointAndTimestamp
    {
        public IPEndPoint IPEndPoint;
        public DateTime ConnectTimeStamp;
        public DateTime DisconnectTimeStamp;
    }
    /// <summary>
    /// Entries older than _serverRoamingWindow after their disconnect time are dropped at the next
    /// activation. For example, an entry disconnected at 10:00 survives an activation at 10:08 but
    /// is dropped at 10:09, because 10:09 &gt; 10:09 is false.
    /// </summary>
    private List<ConnectionEndpointAndTimestamp> _previousWireGuardConnections = new();
    private readonly TimeSpan _serverRoamingWindow = new TimeSpan(0, 9, 0);
    private readonly IFirewallManagement _firewallManagement;
    /// <summary>
    /// Connect sets this and a Disconnected transition clears it. HandleTelioError passes it,
    /// possibly null, to the error handler.
    /// </summary>
    private VpnConnection? _connection = null;
    private IPEndPoint? _connectionEndPoint = null;

    public TelioManager(
        ITelioConnector telioConnector,
        IHandleTelioErrors handleTelioErrors,
        ITelioAnalytics telioAnalytics,
        IFirewallManagement firewallManagement,
        ILorbeRelServiceFeatureConfig serviceFeatureConfig,
        ILoggerFactory loggerFactory)
    {
        _telioConnector = telioConnector;
        _telioAnalytics = telioAnalytics;

        _fileLogger = loggerFactory.CreateLogger<TelioManager>();
        _memoryLogger = loggerFactory.CreateLogger("MemoryLogger");

        // These handlers are attached in the constructor and never detached in this class, so
        // events arrive for as long as the connector and error handler hold this instance.
        _telioConnector.StateChanged += OnStatusChanged;
        _handleTelioErrors = handleTelioErrors;
        _handleTelioErrors.ErrorOccurred += RaiseVpnError;
        _telioConnector.ErrorOccurred += HandleTelioError;
        _firewallManagement = firewallManagement;
        _serviceFeatureConfig = serviceFeatureConfig;
    }

    public async Task Connect(VpnConnection connection, CancellationToken ct)
    {
        try
        {
            _connection = connection;
            // Stays null when the config has no usable endpoint; GetServerIPEndPoint logs and
            // swallows the parse failure.
            _connectionEndPoint = GetServerIPEndPoint(_connection.VpnConfig);
            _memoryLogger.LogInformation("Connecting to server using Telio manager");
            _fileLogger.LogInformation("Connecting to server using Telio manager");
            ConnectionInitiationTime = DateTime.UtcNow;
            // Connecting is published before the feature check and the connect command. It carries
            // the adapter address from the config, or null assigned IP information when that
            // address can't be read.
            ChangeStatus(new VpnStatus(VpnState.Connecting, connection, GetAssignedIpInformation(connection.VpnConfig)));
            var isWireGuardRoamingPreventionEnabled = await _serviceFeatureConfig.WireGuardRoamingPreventionEnabled(ct);
            if (isWireGuardRoamingPreventionEnabled)
            {
                _serverRoamingPreventionActive = true;
                // The rule is built from _connectionEndPoint, so the endpoint must be resolved
                // above before activation.
                ServerRoamingPreventionActivate();
            }
            else
            {
                _serverRoamingPreventionActive = false;
            }
            await _telioConnector.SendConnectCommand(connection, ct);
            // Connect does not return while the session is up; it stays here until the token is
            // cancelled.
            await WaitForDisconnect(connection, ct);
        }
        catch (OperationCanceledException)
        {
            _memoryLogger.LogWarning("TelioManager: Connect cancelled before completion");
            _fileLogger.LogWarning("TelioManager: Connect cancelled before completion");
            DisconnectFromVPN();
        }
        catch (TelioDeInitializedException generalException)
        {
            HandleTelioDeinitializeException(connection, generalException);
            DisconnectFromVPN();
        }
        catch (ResultException re)
        {
            _memoryLogger.LogError(re, "TelioManager: Failed to connect {message}", re.Message);
            _fileLogger.LogError(re, "TelioManager: Failed to connect {message}", re.Message);
            _handleTelioErrors.HandleAndRaiseTelioError(re.ErrorState, connection);
            DisconnectFromVPN();
        }
        catch (Exception e)
        {
            _memoryLogger.LogError(e, "TelioManager: Failed to connect {message}", e.Message);
            _fileLogger.LogError(e, "TelioManager: Failed to connect {message}", e.Message);
            var error = e as TelioFailedException;
            RaiseVpnManagerError(
                new VpnManagerError(error?.ErrorType ?? VpnErrorType.TelioGeneral, e.Message, string.Empty),
                connection,
                _telioConnector.TelioVersion);
            DisconnectFromVPN();
        }
    }

    /// <summary>
    /// The adapter cleanup starts first and its task is returned without being awaited here. The
    /// roaming rule is removed synchronously in between, and the flag is cleared so later teardown
    /// paths don't remove the rule again.
    /// </summary>
    public Task Disconnect()
    {
        Task cleanupTask = _telioConnector.StopAndCleanAdapter();
        if (_serverRoamingPreventionActive)
        {
            ServerRoamingPreventionDeactivate();
            _serverRoamingPreventionActive = false;
        }
        return cleanupTask;
    }

    public async Task DeInitialize() => await _telioConnector.Deinitialize();

    /// <summary>
    /// Checks the token every 500 ms. Task.Delay is not given the token, so cancellation is noticed
    /// within one interval. The method then returns normally rather than throwing, and none of
    /// Connect's catch blocks run.
    /// </summary>
    private async Task WaitForDisconnect(VpnConnection connection, CancellationToken ct)
    {
        while (true)
        {
            if (ct.IsCancellationRequested)
            {
                _memoryLogger.LogInformation("TelioManager: Connection cancelled");
                _fileLogger.LogInformation("TelioManager: Connection cancelled");
                // Disconnecting is published before the command is sent. Command failures are
                // logged or reported, but they don't stop the method from returning.
                ChangeStatus(Status.Disconnecting());
                try
                {
                    await _telioConnector.SendDisconnectCommand();
                }
                catch (ResultException ex)
                {
                    _memoryLogger.LogError(ex.ErrorState.ToString());
                    _fileLogger.LogError(ex.ErrorState.ToString());
                }
                catch (TelioDeInitializedException generalException)
                {
                    HandleTelioDeinitializeException(connection, generalException);
                }
                // Disconnected is published here only for exit-node connections; otherwise Status
                // stays Disconnecting until another ChangeStatus call sets a new state.
                if (Status.Connection.ExitNodeConnection)
                {
                    ChangeStatus(Status.Disconnected());
                }

                return;
            }
            await Task.Delay(500);
        }
    }

    /// <summary>
    /// A state equal to the current one is dropped, so a second Connected event raises nothing. On
    /// Disconnected, the endpoint is recorded in the roaming history first (when prevention is
    /// active), and only then are _connection and _connectionEndPoint cleared. The recording reads
    /// the endpoint, so this order matters.
    /// </summary>
    private void ChangeStatus(VpnStatus vpnStatus)
    {
        lock (_lock)
        {
            if (Status?.State == vpnStatus.State)
            {
                return;
            }

            if (vpnStatus.State == VpnState.Disconnected)
            {
                if (_serverRoamingPreventionActive)
                {
                    ServerRoamingPreventionDisconnect();
                }
                _connection = null;
                _connectionEndPoint = null;
            }

            _memoryLogger.LogDebug("TelioManager: Raising state change {state}", vpnStatus.State);
            _fileLogger.LogDebug("TelioManager: Raising state change {state}", vpnStatus.State);
            Status = vpnStatus;
            StatusChanged?.Invoke(this, new VpnStatusChangedEventArgs(vpnStatus, _telioConnector.TelioVersion));
        }
    }

    private void HandleTelioDeinitializeException(VpnConnection connection, TelioDeInitializedException ex)
    {
        _memoryLogger.LogError(ex, "TelioManager: Failed to execute command: {message}", ex.Message);
        _fileLogger.LogError(ex, "TelioManager: Failed to execute command: {message}", ex.Message);
        RaiseVpnManagerError(
            new VpnManagerError(VpnErrorType.FailedToRestartTelio, ex.Message, string.Empty),
            connection,
            _telioConnector.TelioVersion);
    }

    /// <summary>
    /// Accepts a VPN event only when both its public key and its endpoint match the current config,
    /// ignoring case. Events for any other peer or endpoint are logged and skipped.
    /// </summary>
    private bool ShouldHandleVpnStatus(IniConfig iniConfigCurrentConnection, TelioEventArgs connectionEvent)
    {
        var currentPublicKey = iniConfigCurrentConnection.PublicKey();
        var currentEndpoint = iniConfigCurrentConnection.Endpoint();
        var connectionEventPublicKey = connectionEvent.PublicKey;
        var connectionEventEndpoint = connectionEvent.Endpoint;
        if (!currentPublicKey.EqualsIgnoringCase(connectionEventPublicKey) ||
            !currentEndpoint.EqualsIgnoringCase(connectionEventEndpoint))
        {
            _memoryLogger.LogDebug($"Current public key {currentPublicKey} or {currentEndpoint} differs from event " +
                                   $"->>> {connectionEventPublicKey}, {connectionEventEndpoint} --- {connectionEvent.State}");
            _fileLogger.LogDebug($"Current public key {currentPublicKey} or {currentEndpoint} differs from event " +
                                 $"->>> {connectionEventPublicKey}, {connectionEventEndpoint} --- {connectionEvent.State}");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only the public key is compared. OnStatusChanged applies this check to every event, whether
    /// or not it is a VPN event.
    /// </summary>
    private bool ShouldHandleMeshnetPeerStatus(IniConfig iniConfigCurrentConnection, TelioEventArgs connectionEvent)
    {
        var currentPublicKey = iniConfigCurrentConnection.PublicKey();
        var connectionEventPublicKey = connectionEvent.PublicKey;
        if (!currentPublicKey.EqualsIgnoringCase(connectionEventPublicKey))
        {
            _memoryLogger.LogDebug($"Current exit peer publicKey {currentPublicKey} differs from event " +
                                   $"->>> {connectionEventPublicKey} --- {connectionEvent.State}");
            _fileLogger.LogDebug($"Current exit peer publicKey {currentPublicKey} differs from event " +
                                 $"->>> {connectionEventPublicKey} --- {connectionEvent.State}");
            return false;
        }
        return true;
    }

    /// <summary>
    /// The filter config is parsed from Status.Connection, the connection last published, not from
    /// _connection. The new status takes only its state from the event and keeps the current
    /// connection and assigned IP information.
    /// </summary>
    private void OnStatusChanged(object? sender, TelioEventArgs connectionEvent)
    {
        var iniConfigCurrentConnection = IniConfigParser.Parse(Status.Connection.VpnConfig);
        if (connectionEvent.IsVPN && !ShouldHandleVpnStatus(iniConfigCurrentConnection, connectionEvent))
        {
            return;
        }

        if (!ShouldHandleMeshnetPeerStatus(iniConfigCurrentConnection, connectionEvent))
        {
            return;
        }

        _memoryLogger.LogDebug("Handling status from manager ->>> {publicKey} --- {state}",
            connectionEvent.PublicKey, connectionEvent.State);
        _fileLogger.LogDebug("Handling status from manager ->>> {publicKey} --- {state}",
            connectionEvent.PublicKey, connectionEvent.State);
        ChangeStatus(new VpnStatus(connectionEvent.State, Status.Connection, Status.AssignedIpInformation));
    }

    /// <summary>
    /// The connector calls are not awaited, so Disconnected is published before disconnect and
    /// cleanup finish. Unlike Disconnect, this method leaves the roaming flag set. That lets the
    /// Disconnected transition in ChangeStatus still append the endpoint to the history.
    /// </summary>
    private void DisconnectFromVPN()
    {
        _telioConnector.SendDisconnectCommand();
        _telioConnector.StopAndCleanAdapter();
        if (_serverRoamingPreventionActive)
        {
            ServerRoamingPreventionDeactivate();
        }
        ChangeStatus(Status.Disconnected());
    }

    /// <summary>
    /// Returns the config's adapter address as the IPv4 part, with IPv6 set to IPv6None. An empty
    /// address line or any parse failure is logged and yields null.
    /// </summary>
    private AssignedIpInformation? GetAssignedIpInformation(string vpnConfig)
    {
        try
        {
            var addressLine = IniConfigParser.Parse(vpnConfig).AdapterAddress();
            if (!addressLine.IsNullOrWhiteSpace())
            {
                return new AssignedIpInformation(IPAddress.Parse(addressLine), IPAddress.IPv6None);
            }
            _memoryLogger.LogError("Failed to get ValsaLia IP information, because addressLine is null");
            _fileLogger.LogError("Failed to get ValsaLia IP information, because addressLine is null");
            return null;
        }
        catch (Exception ex)
        {
            _memoryLogger.LogError(ex, "Failed to get ValsaLia IP information. ");
            _fileLogger.LogError(ex, "Failed to get ValsaLia IP information. ");
            return null;
        }
    }

    private IPEndPoint? GetServerIPEndPoint(string vpnConfig)
    {
        try
        {
            var endpointLine = IniConfigParser.Parse(vpnConfig).Endpoint();
            if (!endpointLine.IsNullOrWhiteSpace())
            {
                return ParseIPEndpoint(endpointLine);
            }
            _memoryLogger.LogError("Failed to get Endpoint information, because endpointLine is null");
            _fileLogger.LogError("Failed to get Endpoint information, because endpointLine is null");
            return null;
        }
        catch (Exception ex)
        {
            _memoryLogger.LogError(ex, "Failed to get Endpoint information. ");
            _fileLogger.LogError(ex, "Failed to get Endpoint information. ");
            return null;
        }
    }

    private static IPEndPoint ParseIPEndpoint(string ipEndPoint)
    {
        int portDelimiter = ipEndPoint.LastIndexOf(':');
        return new IPEndPoint(
            IPAddress.Parse(ipEndPoint.Substring(0, portDelimiter)),
            Convert.ToInt32(ipEndPoint.Substring(portDelimiter + 1)));
    }

    /// <summary>
    /// Connector errors go through the error handler together with the current _connection, which
    /// is null after a Disconnected transition.
    /// </summary>
    private void HandleTelioError(object? sender, ResultException e) =>
        _handleTelioErrors.HandleAndRaiseTelioError(e.ErrorState, _connection);

    /// <summary>
    /// Raised with this manager as sender and an empty string as the final argument. RaiseVpnError
    /// instead passes along the original sender and the handler's LastTelioError.
    /// </summary>
    private void RaiseVpnManagerError(VpnManagerError vpnManagerError, VpnConnection connection, string telioVersion)
        => ErrorOccurred?.Invoke(
            this,
            new VpnErrorOccurredEventArgs(vpnManagerError, connection, Status.State, telioVersion, ""));

    private void RaiseVpnError(object? sender, TelioErrorEventArgs telioError)
        => ErrorOccurred?.Invoke(
            sender,
            new VpnErrorOccurredEventArgs(
                telioError.VpnManagerError,
                telioError.Connection,
                Status.State,
                telioError.TelioVersion,
                telioError.LastTelioError));

    /// <summary>
    /// Prunes the history using the window, then asks the firewall to block roaming. The firewall
    /// receives the running executable's path, the current endpoint and the endpoints still in the
    /// window.
    /// </summary>
    private void ServerRoamingPreventionActivate()
    {
        // First clean up old connection data (older than time window specified)
        _previousWireGuardConnections = _previousWireGuardConnections
            .Where(x =>
                x.DisconnectTimeStamp + _serverRoamingWindow > DateTime.Now)
            .ToList();
        // Extract plain list of IPEndPoint
        var previousConnectionsEndpoint = _previousWireGuardConnections.Select(x => x.IPEndPoint).ToList();

        List<Exception> exceptions = new ();

        _firewallManagement.PreventWireGuardServerRoaming(
            System.Diagnostics.Process.GetCurrentProcess().MainModule!.FileName,
            "LorbeRel WireGuard Roaming Prevention",
            "LorbeRel",
            _connectionEndPoint!,
            previousConnectionsEndpoint!,
            exceptions);
    }

    /// <summary>
    /// Appends the endpoint with ConnectionInitiationTime as its connect time and the current local
    /// time as its disconnect time. Nothing is added when no endpoint was parsed.
    /// </summary>
    private void ServerRoamingPreventionDisconnect()
    {
        // Record latest connection
        if (_connectionEndPoint != null)
        {
            ConnectionEndpointAndTimestamp newConnectionEndpointAndTimestamp = new ConnectionEndpointAndTimestamp
            {
                IPEndPoint = _connectionEndPoint,
                ConnectTimeStamp = ConnectionInitiationTime,
                DisconnectTimeStamp = DateTime.Now,
            };
            _previousWireGuardConnections.Add(newConnectionEndpointAndTimestamp);
        }
    }

    /// <summary>
    /// Removes the roaming rule; the firewall call receives a fresh local list for any exceptions
    /// it collects.
    /// </summary>
    private void ServerRoamingPreventionDeactivate()
    {
        List<Exception> exceptions = new ();
        _firewallManagement.DeleteWireGuardServerRoaming(exceptions);
    }
}
