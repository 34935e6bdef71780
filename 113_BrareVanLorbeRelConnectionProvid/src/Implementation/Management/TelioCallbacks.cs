/*
 * Turns Telio log lines, node events and error events into logger output and typed events for the
 * connection layer. Log lines go through one async dispatcher and node state handling through
 * another, so the callback only maps, logs and enqueues. HandleNodeState sends exit and VPN nodes
 * down one path: it tracks the VPN link state, may report a mapped connection error, and raises
 * StateChanged. All other nodes raise PeerStateChanged, which can also be gated on link state. The
 * peer-status option is read once in the constructor, while the error-notification option is read
 * again for every VPN event.
 */
using System;
using BrareVan.LibTelio.Entities;
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management.Entities;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Service.Contracts.Models.Settings;
using System.Text.RegularExpressions;
using LorbeRel.Shared;

using BrareVan.LorbeRel.Connection.Telio.Management;

using BrareVan.LorbeRel.Connection.Telio.Management.Entities;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management;

public partial class TelioCallbacks : ITelioCallbacks
{
    private readonly ILogger<TelioCallbacks> _loggerTelio;
    private readonly IAsyncDispatcher _dispatcher;
    private readonly IAsyncDispatcher _dispatcherLogs;
    private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
    /// <summary>
    /// Raw link-state string from the last VPN event. It starts null, so the first connected VPN
    /// event with a non-null link state raises a change from Unknown.
    /// </summary>
    private string _currentVpnLinkState;

    public event EventHandler<string>? CriticalTelioError;
    public event EventHandler<TelioEventArgs>? StateChanged;
    public event EventHandler<MeshnetPeerStatusArgs>? PeerStateChanged;
    public event EventHandler<TelioLinkStateEventArgs>? TelioLinkStateChanged;
    public event EventHandler<EnsConnectionError>? TelioVpnConnectionErrorOccurred;

    public string LastError { get; private set; } = string.Empty;

    /// <summary>
    /// The last error seen. It is used to report each distinct error only once, and it is reset to
    /// null when an event carries no error.
    /// </summary>
    private TelioVpnConnectionError? _lastVpnConnectionError;
    /// <summary>
    /// Set once in the constructor, so later changes to PeerStatusRelyOnLinkState are not seen by
    /// this instance.
    /// </summary>
    private bool _relyOnLinkState;

    /// <summary>
    /// Volatile, so a value written by SetHideConnectionEndpoint is read without a lock in
    /// TelioNodeEventHandler.
    /// </summary>
    private volatile bool _hideConnectionEndpoint;

    public TelioCallbacks(ILoggerFactory loggerFactory, IOptionsMonitor<LorbeRelServiceFeatureConfig> serviceFeatureConfig,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig, IAsyncDispatcherFactory dispatcherFactory)
    {
        _serviceFeatureConfig = serviceFeatureConfig;
        _connectionFeatureConfig = connectionFeatureConfig;
        _loggerTelio = loggerFactory.CreateLogger<TelioCallbacks>();
        // Log lines and node events are given separate dispatchers, each created with its own
        // name.
        _dispatcherLogs = dispatcherFactory.Create("TelioLogs", true);
        _dispatcherLogs.OnLog += message => _loggerTelio.LogDebug("Logging logs dispatcher: {message}", message);
        _dispatcher = dispatcherFactory.Create("TelioEvents", true);
        _dispatcher.OnLog += message => _loggerTelio.LogDebug("Logging events dispatcher: {message}", message);
        GetLinkStateFromFeatureConfig();
    }

    public void LogEventHandler(TelioLogLevel telioLogLevel, string message)
    {
        // The work is only queued, so this returns before the message is logged and before
        // LastError changes.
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
                case TelioLogLevel.Warning:
                    _loggerTelio.LogWarning(message);
                    break;
                case TelioLogLevel.Error:
                    // Only Error-level messages update LastError, with any thread tag stripped
                    // first: "ThreadId(12) tunnel failed" becomes "tunnel failed".
                    LastError = CleanErrorMessage(message);
                    _loggerTelio.LogError(message);
                    break;
                default:
                    _loggerTelio.LogInformation(message);
                    break;
            }
        });
    }

    public void SetHideConnectionEndpoint(bool hide)
    {
      _hideConnectionEndpoint = hide;
    }

    public void TelioNodeEventHandler(TelioNodeEvent telioNodeEvent)
    {
        var telioEventLogs = TelioLogMapper.Map(telioNodeEvent);
        // Only the mapped log copy is masked. HandleNodeState still receives the original event
        // with the real endpoint.
        if (_hideConnectionEndpoint)
        {
            telioEventLogs.Endpoint = "*";
        }

        // Logging runs on the calling thread, before state handling is queued.
        _loggerTelio.LogInformation("Telio event raised: {telioEventLog}", telioEventLogs);

        _dispatcher.InvokeAsync(() => { HandleNodeState(telioNodeEvent); });
    }

    public void TelioErrorEventHandler(TelioErrorEvent telioErrorEvent)
    {
        // A critical error is forwarded before logging. Every error event is logged at Error level
        // whatever its own level.
        if (telioErrorEvent.Level == LogLevel.Critical)
        {
            CriticalTelioError?.Invoke(this, telioErrorEvent.Message);
        }

        var telioEventLogs = TelioLogMapper.Map(telioErrorEvent);

        _loggerTelio.LogError("Telio error event raised: {telioEventLog}", telioEventLogs);
    }

    public void TelioRelayEventHandler(TelioRelayEvent telioRelayEvent)
    {
    }

    private void HandleNodeState(TelioNodeEvent telioEvent)
    {
        if (telioEvent is null)
        {
            return;
        }

        // Exit and VPN nodes take the VPN path. Every other node is treated as a meshnet peer.
        if (telioEvent.IsExit || telioEvent.IsVpn)
        {
            // Errors are handled before the key and endpoint check, so they are still reported
            // when that check drops the event.
            HandleVpnConnectionError(telioEvent.VpnConnectionError);

            // A link change is raised only for a connected VPN node. Exit-only nodes neither raise
            // a change nor update the stored state.
            if (telioEvent.LinkState != _currentVpnLinkState && telioEvent.State == "connected" && telioEvent.IsVpn)
            {
                RaiseLinkStateChanged(_currentVpnLinkState, telioEvent.LinkState);
            }

            if (telioEvent.IsVpn)
            {
                // Updated on every VPN event, even when it is not connected. For example, with
                // "up" stored, a connecting event with "down" stores "down", and a later connected
                // "down" raises nothing.
                _currentVpnLinkState = telioEvent.LinkState;
            }
            var publicKey = telioEvent.PublicKey;
            var endpoint = telioEvent.Endpoint;
            var isVpn = telioEvent.IsVpn;

            // The event is dropped only when both are missing. Either one alone is enough to raise
            // a state.
            if (publicKey.IsNullOrWhiteSpace() && endpoint.IsNullOrWhiteSpace())
            {
                _loggerTelio.LogError("Status does not contain publicKey and endpoint address");
                return;
            }

            RaiseState(telioEvent.State, publicKey, endpoint, isVpn);
        }
        else
        {
            RaisePeerState(telioEvent.State, telioEvent.Hostname, GetLinkState(telioEvent.LinkState));
        }
    }

    private void RaiseState(string status, string publicKey, string endpoint, bool isVPN)
    {
        // Any status other than these two, including null, is reported as Disconnected.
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
        if (_relyOnLinkState)
        {
            // With the option on, a connected peer counts as Connected unless its link is
            // explicitly down. Unknown, which covers a missing or unrecognized string, still
            // counts as up.
            if (status == "connected" && (linkState == LinkState.Up || linkState == LinkState.Unknown))
            {
                PeerStateChanged?.Invoke(this, new MeshnetPeerStatusArgs(VpnState.Connected, hostname));
            }
            else
            {
                PeerStateChanged?.Invoke(this, new MeshnetPeerStatusArgs(VpnState.Disconnected, hostname));
            }
        }
        else
        {
            if (status == "connected")
            {
                PeerStateChanged?.Invoke(this, new MeshnetPeerStatusArgs(VpnState.Connected, hostname));
            }
            else
            {
                PeerStateChanged?.Invoke(this, new MeshnetPeerStatusArgs(VpnState.Disconnected, hostname));
            }
        }
    }

    private void RaiseLinkStateChanged(string previousLinkState, string newLinkState)
    {
         TelioLinkStateChanged?.Invoke(this, new TelioLinkStateEventArgs(GetLinkState(previousLinkState), GetLinkState(newLinkState)));
    }

    private void HandleVpnConnectionError(TelioVpnConnectionError? connectionError)
    {
        if (!_connectionFeatureConfig.CurrentValue.IsValsaLiaErrorNotificationServiceFlowEnabled)
        {
            return;
        }

        // Consecutive duplicate errors are suppressed. The sequence A, A, null, A reports A twice.
        if (connectionError == _lastVpnConnectionError)
        {
            return;
        }

        _lastVpnConnectionError = connectionError;
        if (connectionError is null)
        {
            return;
        }

        // An Unrecognized result is logged and skipped. It is still stored as the last error, so a
        // repeat is not logged again.
        var ensError = TelioVpnConnectionErrorMapper.ToEnsConnectionError(connectionError.Value);
        if (ensError == EnsConnectionError.Unrecognized)
        {
            _loggerTelio.LogError("Unexpected not implemented ENS error received, handling skipped");
            return;
        }

        _loggerTelio.LogError("Telio reported ENS VPN connection error: {telioError} -> {mapped}",
            connectionError.Value, ensError);

        TelioVpnConnectionErrorOccurred?.Invoke(this, ensError);
    }

    /// <summary>
    /// Matching ignores case, so "UP" gives Up. Null, empty or any other text gives Unknown.
    /// </summary>
    private static LinkState GetLinkState(string? linkState) =>
        linkState.IsNullOrEmpty() ? LinkState.Unknown :
        linkState.ToLowerInvariant() switch
        {
            "up" => LinkState.Up,
            "down" => LinkState.Down,
            _ => LinkState.Unknown
        };

    private void GetLinkStateFromFeatureConfig()
    {
        _relyOnLinkState = _serviceFeatureConfig.CurrentValue.PeerStatusRelyOnLinkState;
    }

    private static string CleanErrorMessage(string message)
    {
        try
        {
            // Removes every "ThreadId(<digits>)" together with the whitespace that follows it. If
            // the replacement throws, the message is returned unchanged.
            return DropThreadInfoRegex().Replace(message, "");
        }
        catch
        {
            return message;
        }
    }

    [GeneratedRegex(@"ThreadId\(\d+\)\s*")]
    private static partial Regex DropThreadInfoRegex();
}
