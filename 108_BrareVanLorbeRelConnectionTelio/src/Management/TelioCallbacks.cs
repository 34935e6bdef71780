/*
 * Receives callbacks from the Telio library and turns them into log entries and .NET events for
 * the connection layer. Log messages and node events are handed to two separate named dispatchers
 * created in the constructor, while critical error events are raised directly on the caller's
 * thread. Node events for exit or VPN nodes drive connection-error notifications, link-state
 * changes and VPN state. Events for any other node become meshnet peer status. Between events the
 * class keeps the last VPN link state and the last VPN connection error, and uses them to detect
 * changes.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using BrareVan.LibTelio;
using BrareVan.LibTelio.Entities;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Connection.Telio.Management.Entities;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Shared;
using EnsConnectionError = BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService.EnsConnectionError;

namespace BrareVan.LorbeRel.Connection.Telio.Management
{
    public partial class TelioCallbacks : ITelioCallbacks
    {
        private readonly ILogger<TelioCallbacks> _loggerTelio;
        private readonly IAsyncDispatcher _dispatcher;
        private readonly IAsyncDispatcher _dispatcherLogs;
        private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig;
        private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
        /// <summary>
        /// Raw link-state string from the most recent VPN node event. It is null until the first
        /// one arrives, and GetLinkState maps null to Unknown as the previous state.
        /// </summary>
        private string _currentVpnLinkState;
        /// <summary>
        /// Last connection error seen, with null counted as a value. A repeated identical report is
        /// therefore acted on only once.
        /// </summary>
        private TelioVpnConnectionError? _lastVpnConnectionError;

        /// <summary>
        /// Read from the service feature config when the instance is constructed. RaisePeerState
        /// uses it to decide whether peer status also depends on the link state.
        /// </summary>
        private bool _relyOnLinkState;
        /// <summary>
        /// Volatile because SetHideConnectionEndpoint may write it while TelioNodeEventHandler
        /// reads it on another thread.
        /// </summary>
        private volatile bool _hideConnectionEndpoint;

        public event EventHandler<string> CriticalTelioError;
        public event EventHandler<TelioEventArgs> StateChanged;
        public event EventHandler<MeshnetPeerStatusArgs> PeerStateChanged;
        public event EventHandler<TelioLinkStateEventArgs> TelioLinkStateChanged;
        public event EventHandler<EnsConnectionError> TelioVpnConnectionErrorOccurred;

        /// <summary>
        /// Holds the latest Error-level Telio log message with thread id text stripped. It stays
        /// empty until such a message arrives and is assigned inside the logs dispatcher's
        /// callback.
        /// </summary>
        public string LastError { get; private set; } = string.Empty;

        public TelioCallbacks(
            ILoggerFactory loggerFactory,
            IOptionsMonitor<LorbeRelServiceFeatureConfig> serviceFeatureConfig,
            IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
            IAsyncDispatcherFactory dispatcherFactory)
        {
            _serviceFeatureConfig = serviceFeatureConfig;
            _connectionFeatureConfig = connectionFeatureConfig;
            _loggerTelio = loggerFactory.CreateLogger<TelioCallbacks>();
            // Logs and node events get separate dispatchers, so log traffic and state handling are
            // queued apart. Each dispatcher's own diagnostic output goes to debug logging.
            _dispatcherLogs = dispatcherFactory.Create("TelioLogs", true);
            _dispatcherLogs.OnLog += message => _loggerTelio.LogDebug("Logging logs dispatcher: {Message}", message);
            _dispatcher = dispatcherFactory.Create("TelioEvents", true);
            _dispatcher.OnLog += message => _loggerTelio.LogDebug("Logging events dispatcher: {Message}", message);
            GetLinkStateFromFeatureConfig();
        }

        public void LogEventHandler(TelioLogLevel telioLogLevel, string message)
        {
            // Maps the Telio level to the matching logger call. Any level not listed falls back to
            // Information.
            _dispatcherLogs.InvokeAsync(() =>
            {
                switch (telioLogLevel)
                {
                    case TelioLogLevel.Trace:
                        _loggerTelio.LogTrace(message);
                        break;
                    case TelioLogLevel.Debug:
                        _loggerTelio.LogDebug(message);
                        break;
                    case TelioLogLevel.Info:
                        _loggerTelio.LogInformation(message);
                        break;
                    case TelioLogLevel.Warn:
                        _loggerTelio.LogWarning(message);
                        break;
                    case TelioLogLevel.Error:
                        // Example: "ThreadId(12) tunnel failed" is stored as "tunnel failed",
                        // while the full text is still logged.
                        LastError = CleanErrorMessage(message);
                        _loggerTelio.LogError(message);
                        break;
                    default:
                        _loggerTelio.LogInformation(message);
                        break;
                }
            });
        }

        public void SetHideConnectionEndpoint(bool hide) => _hideConnectionEndpoint = hide;

        public void TelioNodeEventHandler(TelioNodeEvent telioNodeEvent)
        {
            // Only the mapped log object has its Endpoint set to "*". HandleNodeState still
            // receives the original event.
            var log = TelioLogMapper.Map(telioNodeEvent);
            if (_hideConnectionEndpoint)
                log.Endpoint = "*";
            _loggerTelio.LogInformation("Telio event raised: {TelioEventLog}", log);

            _dispatcher.InvokeAsync(() =>
            {
                HandleNodeState(telioNodeEvent);
            });
        }

        public void TelioErrorEventHandler(TelioErrorEvent telioErrorEvent)
        {
            // Critical errors are raised synchronously, before logging and without going through a
            // dispatcher.
            if (telioErrorEvent.Level == LogLevel.Critical)
            {
                CriticalTelioError?.Invoke(this, telioErrorEvent.Message);
            }

            var log = TelioLogMapper.Map(telioErrorEvent);
            _loggerTelio.LogError("Telio error event raised: {TelioEventLog}", log);
        }

        public void TelioRelayEventHandler(TelioRelayEvent telioRelayEvent) { }

        private void HandleNodeState(TelioNodeEvent telioEvent)
        {
            if (telioEvent is null)
                return;

            // Any node that is neither an exit nor a VPN node is reported only as a meshnet peer,
            // by hostname.
            if (telioEvent is not { IsExit: true } && telioEvent is not { IsVpn: true })
            {
                RaisePeerState(telioEvent.State, telioEvent.Hostname, GetLinkState(telioEvent.LinkState));
                return;
            }

            // Connection errors are checked for every exit or VPN node before any link or state
            // handling, including events that later return early.
            HandleVpnConnectionError(telioEvent.VpnConnectionError);

            // A change is raised only for connected VPN nodes, but the stored state below is
            // updated for VPN nodes in any status. Example: stored "down", a connecting event
            // reporting "up" stores "up" silently, and a later connected "up" then raises nothing.
            if (telioEvent.LinkState != _currentVpnLinkState && telioEvent is { State: "connected", IsVpn: true })
            {
                RaiseLinkStateChanged(_currentVpnLinkState, telioEvent.LinkState);
            }

            if (telioEvent.IsVpn)
                _currentVpnLinkState = telioEvent.LinkState;

            var publicKey = telioEvent.PublicKey;
            var endpoint = telioEvent.Endpoint;
            var isVPN = telioEvent.IsVpn;

            // At least one of public key or endpoint is required. Otherwise no VpnState event is
            // raised.
            if (publicKey.IsNullOrWhiteSpace() && endpoint.IsNullOrWhiteSpace())
            {
                _loggerTelio.LogError("Status does not contain publicKey and endpoint address");
                return;
            }
            RaiseState(telioEvent.State, publicKey, endpoint, isVPN);
        }

        private void RaiseState(string status, string publicKey, string endpoint, bool isVPN)
        {
            // Any status other than "connected" or "connecting", including null, is reported as
            // Disconnected.
            switch (status)
            {
                case "connected":
                    StateChanged?.Invoke(this, new TelioEventArgs(VpnState.Connected, publicKey, endpoint, isVPN));
                    break;
                case "connecting":
                    StateChanged?.Invoke(this, new TelioEventArgs(VpnState.Connecting, publicKey, endpoint, isVPN));
                    break;
                default:
                    StateChanged?.Invoke(this, new TelioEventArgs(VpnState.Disconnected, publicKey, endpoint, isVPN));
                    break;
            }
        }

        private void RaisePeerState(string status, string hostname, LinkState linkState)
        {
            // In this mode a peer counts as connected only if its status is "connected" and its
            // link is Up or Unknown. Example: "connected" with link "down" is reported as
            // Disconnected.
            if (_relyOnLinkState)
            {
                var connected = status == "connected" && (linkState is LinkState.Up or LinkState.Unknown);
                if (connected)
                {
                    PeerStateChanged?.Invoke(this, new MeshnetPeerStatusArgs(VpnState.Connected, hostname));
                }
                else
                {
                    PeerStateChanged?.Invoke(this, new MeshnetPeerStatusArgs(VpnState.Disconnected, hostname));
                }
                return;
            }

            if (status == "connected")
            {
                PeerStateChanged?.Invoke(this, new MeshnetPeerStatusArgs(VpnState.Connected, hostname));
            }
            else
            {
                PeerStateChanged?.Invoke(this, new MeshnetPeerStatusArgs(VpnState.Disconnected, hostname));
            }
        }

        private void RaiseLinkStateChanged(string previousLinkState, string newLinkState)
        {
            TelioLinkStateChanged?.Invoke(
                this,
                new TelioLinkStateEventArgs(
                    GetLinkState(previousLinkState),
                    GetLinkState(newLinkState)));
        }

        private void HandleVpnConnectionError(TelioVpnConnectionError? connectionError)
        {
            // The flag is read from CurrentValue on each call, so a config change takes effect on
            // the next event.
            if (!_connectionFeatureConfig.CurrentValue.IsValsaLiaErrorNotificationServiceFlowEnabled)
            {
                return;
            }

            // Because null is remembered too, a null report resets the check. Example: errors A,
            // A, null, A raise the event twice.
            if (connectionError == _lastVpnConnectionError)
            {
                return;
            }

            _lastVpnConnectionError = connectionError;

            if (connectionError is not { } telioError)
            {
                return;
            }

            var mapped = TelioVpnConnectionErrorMapper.ToEnsConnectionError(telioError);
            // An unmapped error is still stored as the last error above, so repeats of it are
            // ignored silently.
            if (mapped == EnsConnectionError.NotImplemented)
            {
                _loggerTelio.LogError("Unexpected not implemented ENS error received, handling skipped");
                return;
            }

            _loggerTelio.LogError("Telio reported ENS VPN connection error: {TelioError} -> {Mapped}", telioError, mapped);
            TelioVpnConnectionErrorOccurred?.Invoke(this, mapped);
        }

        private static LinkState GetLinkState(string linkState)
        {
            // Matching ignores case. Null, empty or unrecognised strings become Unknown.
            return linkState.IsNullOrEmpty()
                ? LinkState.Unknown
                : linkState.ToLowerInvariant() switch
                {
                    "up" => LinkState.Up,
                    "down" => LinkState.Down,
                    _ => LinkState.Unknown
                };
        }

        private void GetLinkStateFromFeatureConfig() => _relyOnLinkState = _serviceFeatureConfig.CurrentValue.PeerStatusRelyOnLinkState;

        private static string CleanErrorMessage(string message)
        {
            try
            {
                // If the replacement throws, the catch returns the message unchanged.
                return DropThreadInfoRegex().Replace(message, "");
            }
            catch
            {
                return message;
            }
        }

        /// <summary>
        /// Matches "ThreadId(" followed by digits, a closing parenthesis and any whitespace after
        /// it.
        /// </summary>
        [GeneratedRegex(@"ThreadId\(\d+\)\s*")]
        private static partial Regex DropThreadInfoRegex();
    }
}
