/*
 * Turns VPN connection events into analytics notifications and error reports. For exit-node
 * connections, status changes raise meshnet connect, disconnect or cancel notifications. For other
 * connections, status changes raise disconnected, cancelled or connected-success notifications on
 * the messaging bus. VPN manager errors are logged as error reports enriched with settings,
 * connection state and success counts, and errors hit while connecting are also raised as
 * connecting-failure notifications; ENS errors during connecting are raised the same way. Two
 * pieces of state are shared across the handlers: the connection ID last reported as connected,
 * which suppresses duplicate success notifications and which intent synchronization can overwrite,
 * and a user-cancel flag that CancelConnection sets and the next disconnect consumes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Errors;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Status;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.EventSourcing.Validation;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

namespace BrareVan.LorbeRel.Vpn.Handlers;

/// <summary>
/// Listens to the VPN events and
/// handles analytics, error reports etc.
/// </summary>
internal class VpnConnectionAnalyticsHandler :
    IEventHandler<VpnManagerErrorOccurred>,
    ILegacyEventHandler<VpnConnectionServiceStatusChanged>,
    IEventHandler<CancelConnection>,
    IEventHandler<VpnConnectionIntentSynchronizationRequested>,
    IEventHandler<EnsConnectionErrorOccurred>
{
    private readonly IAppSettingsManager _settingsManager;
    private readonly IAutoConnectPersistedSettings _autoConnectSettings;
    private readonly ILogger<VpnConnectionAnalyticsHandler> _logger;
    private readonly ICurrentUser _currentUser;
    private readonly IMessagingBus _messagingBus;
    private readonly IMandatoryAdditionalInfoProvider _mandatoryInfoProvider;
    private readonly IConnectionSuccessCounter _connectionSuccessCounter;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IDeveloperAnalytics _developerAnalytics;

    /// <summary>
    /// Connection ID for which a success notification was last raised, or the ID that intent
    /// synchronization last reported. A Connected status carrying the same ID is not reported
    /// again. It starts as Guid.Empty.
    /// </summary>
    private Guid _connectionId = Guid.Empty;
    /// <summary>
    /// Set when the user cancels. The next non-exit-node Disconnected status reads and clears it,
    /// so a zero-duration disconnect after a cancel is reported as a cancelled connection instead
    /// of being dropped.
    /// </summary>
    private bool _userCancelledConnection = false;

    public VpnConnectionAnalyticsHandler(IMessagingBus messagingBus,
                                       IAppSettingsManager settingsManager,
                                       IAutoConnectPersistedSettings autoConnectSettings,
                                       ILogger<VpnConnectionAnalyticsHandler> logger,
                                       ICurrentUser currentUser,
                                       IMandatoryAdditionalInfoProvider mandatoryInfoProvider,
                                       IConnectionSuccessCounter connectionSuccessCounter,
                                       IVpnConnectionStateService vpnConnectionStateService,
                                       IEventValidator eventValidator,
                                       IDeveloperAnalytics developerAnalytics)
    {
        _messagingBus = messagingBus;
        _settingsManager = settingsManager;
        _autoConnectSettings = autoConnectSettings;
        _logger = logger;
        _currentUser = currentUser;
        _mandatoryInfoProvider = mandatoryInfoProvider;
        _connectionSuccessCounter = connectionSuccessCounter;
        _vpnConnectionStateService = vpnConnectionStateService;
        _developerAnalytics = developerAnalytics;

        // ConnectingFailureNotification is the event type this handler raises for failed
        // connection attempts, so it is registered with the validator here.
        eventValidator.AddValidType<ConnectingFailureNotification>();
    }

    public Task Handle(VpnConnectionServiceStatusChanged notification, CancellationToken ct)
    {
        var description = notification.ServerDescription;

        // Exit-node connections get meshnet analytics only, and the regular disconnected and
        // connected paths are skipped for them.
        if (description.ServerConnectRelatedInfo.IsExitNode)
        {
            SendMeshnetConnectionAnalytics(notification);
            return Task.CompletedTask;
        }

        // Only Disconnected and Connected produce analytics; every other state returns without
        // sending anything.
        switch (notification.State)
        {
            case VpnState.Disconnected:
                SendDisconnectedStateAnalytics(description.ServerConnectRelatedInfo.PublicKey, notification);
                break;

            case VpnState.Connected:
                SendConnectionSuccessNotification(description, notification);
                break;
        }

        return Task.CompletedTask;
    }

    public async Task Handle(VpnManagerErrorOccurred notification, CancellationToken ct)
    {
        var _ = _settingsManager.Get();
        var state = _vpnConnectionStateService.CurrentState;

        // The provider's info is also viewed as a key/value collection so that the extra entries
        // built below can be merged into it with AddRange. The same object is then handed to the
        // exceptions, so each report carries both sets of keys.
        var additionalParams = await _mandatoryInfoProvider.GetAdditionalInfo();
        ICollection<KeyValuePair<string, object>> extraParams = additionalParams;

        var additionalInfo = new Dictionary<string, object>
        {
            { "Type", notification.VpnType },
            { "ServerID", notification.ServerDescription.ServerConnectRelatedInfo.Id },
            { "Log", notification.Log ?? string.Empty },
            { "ErrorMessage", notification.ErrorMessage }
        };

        var types = await _autoConnectSettings.GetSelectedAutoConnectTypes();
        additionalInfo.Add("Auto connect", string.Join(",", types.Select(x => x.ToString())));
        // Connection parameters are null when there is no previous connection, and empty strings
        // keep these keys present in that case.
        additionalInfo.Add("Last connection type", state.ConnectionParameters?.ConnectionType?.ToString() ?? string.Empty);
        additionalInfo.Add("Last connection query", state.ConnectionParameters?.Query.ToString() ?? string.Empty);
        additionalInfo.Add("Leak fix in progress", notification.LeakFixInProgress);
        additionalInfo.Add("UserType", _currentUser.User.GetType().Name);
        additionalInfo.Add("ValsaliaVersion", notification.VPNProviderVersion ?? string.Empty);
        additionalInfo.Add("Full error", notification.InnerError);
        additionalInfo.Add("Connections count in 3min", await _connectionSuccessCounter.ReturnSuccessConnectionCountIn3Minutes());
        additionalInfo.Add("Meshnet Connections count in 3min", await _connectionSuccessCounter.ReturnMeshnetSuccessConnectionCountIn3Minutes());
        additionalInfo.Add("Last error from libtelio", notification.LastError);
        additionalInfo.Add("Vpn State", notification.State);

        extraParams.AddRange(additionalInfo);

        // Timeouts become a timeout error report. Service-state timeouts go only to developer
        // analytics, with no error report. Every other error type becomes a connection-failed
        // report that also carries the VPN type.
        switch (notification.Error)
        {
            case VpnErrorType.Timeout:
                _logger.LogErrorReport(new VpnConnectionTimeoutException(notification.ErrorMessage, additionalParams).StampStackTrace(), notification.ErrorMessage);
                break;
            case VpnErrorType.ServiceStateTimeout:
                _developerAnalytics.SendDeveloperAnalyticsEvent(notification.ErrorMessage, LogLevel.Error);
                break;
            default:
                _logger.LogErrorReport(new VpnConnectionFailedException(notification.ErrorMessage, notification.VpnType, additionalParams).StampStackTrace(), notification.ErrorMessage);
                break;
        }

        // A failure notification is raised only for errors hit while connecting to a server that
        // is not an exit node. Errors in other states, or on exit nodes, are still reported above
        // but not counted as failed connection attempts.
        if (notification.State == VpnState.Connecting && !notification.ServerDescription.ServerConnectRelatedInfo.IsExitNode)
        {
            _messagingBus.RaiseEvent(GetFailureNotification(notification), notification.ConnectionId, notification.ConnectionFlowId).SafeIgnore(_logger);
        }
    }

    public Task Handle(CancelConnection notification, CancellationToken ct)
    {
        _userCancelledConnection = true;

        return Task.CompletedTask;
    }

    public Task Handle(EnsConnectionErrorOccurred notification, CancellationToken ct)
    {
        var state = _vpnConnectionStateService.CurrentState;

        // The pattern needs both the Connecting state and a non-null ConnectionId, and it binds
        // that ID for the raise. Any other combination is only logged at information level.
        if (state is not { State: VpnState.Connecting, ConnectionId: { } connectionId })
        {
            _logger.LogInformation("Skipping the analytics event for ENS error {Error}, VPN state is {VpnState} and connection ID is {ConnectionId}",
                notification.Error, state.State, state.ConnectionId);
            return Task.CompletedTask;
        }

        // ENS errors are always attributed to ValsaLia.
        return _messagingBus.RaiseEvent(new ConnectingFailureNotification(MapToVpnErrorType(notification.Error),
                notification.Error.ToString(),
                Technology.ValsaLia),
            connectionId);
    }

    public Task Handle(VpnConnectionIntentSynchronizationRequested notification, CancellationToken ct)
    {
        // Overwrites the ID used to detect an already-sent success notification, so a later
        // Connected status carrying this intent ID raises no success notification.
        _connectionId = notification.ConnectIntentId;

        return Task.CompletedTask;
    }

    /// <summary>
    /// Each listed ENS error maps to its Ens-prefixed VpnErrorType, and any other value maps to
    /// EnsErrorUnknown.
    /// </summary>
    private static VpnErrorType MapToVpnErrorType(EnsConnectionError error) =>
        error switch
        {
            EnsConnectionError.AuthenticatedRequestRevoked => VpnErrorType.EnsAuthenticatedRequestRevoked,
            EnsConnectionError.LookupDomainTimeout => VpnErrorType.EnsLookupDomainTimeout,
            EnsConnectionError.DnsError => VpnErrorType.EnsDnsError,
            EnsConnectionError.InvalidPeerData => VpnErrorType.EnsInvalidPeerData,
            _ => VpnErrorType.EnsErrorUnknown,
        };

    private static ConnectingFailureNotification GetFailureNotification(VpnManagerErrorOccurred notification)
    {
        // The match is an exact, case-sensitive string comparison. For example, "XorTcp" gives
        // Openvpn and "CalroRioUdp" gives CalroRio, while an unlisted or differently cased string
        // gives Technology.None.
        var technologyByVpnProtocol = notification.VpnType switch
        {
            "ValsaLiaUdp" => Technology.ValsaLia,
            "Udp" => Technology.Openvpn,
            "Tcp" => Technology.Openvpn,
            "XorUdp" => Technology.Openvpn,
            "XorTcp" => Technology.Openvpn,
            "CalroRioUdp" => Technology.CalroRio,
            "CalroRioTcp" => Technology.CalroRio,
            _ => Technology.None,
        };

        return new ConnectingFailureNotification(notification.Error, notification.ErrorMessage, technologyByVpnProtocol);
    }

    /// <summary>
    /// Returns the text before the first dot, so "ab12.host.example" gives "ab12". A string with no
    /// dot is returned whole, and null stays null.
    /// </summary>
    private static string? ExtractSubdomain(string? domainName) =>
        domainName?.Split('.').FirstOrDefault();

    private void SendMeshnetConnectionAnalytics(VpnConnectionServiceStatusChanged notification)
    {
        switch (notification.State)
        {
            // This guarded case must stay first. A Disconnected status with a positive rounded
            // duration is reported as a disconnect after success, with the duration in rounded
            // seconds. Any other Disconnected status falls to the next case and is reported as a
            // cancelled connection attempt.
            case VpnState.Disconnected when notification.VpnConnectionDuration.TotalMilisecondsRounded() > 0:
                _messagingBus.RaiseEvent(new MeshnetDisconnectToDeviceSuccessNotification(notification.VpnConnectionDuration.TotalSecondsRounded()));
                break;
            case VpnState.Disconnected:
                _messagingBus.RaiseEvent(new MeshnetConnectionToDeviceCancelNotification());
                break;
            case VpnState.Connected:
                _messagingBus.RaiseEvent(new MeshnetConnectionToDeviceSuccessNotification());
                break;
        }
    }

    private void SendDisconnectedStateAnalytics(
        string domainName,
        VpnConnectionServiceStatusChanged notification)
    {
        // A positive rounded duration means the connection had been up, so the disconnect is
        // reported with its length in seconds. A zero-duration disconnect is reported as
        // cancelled, with -1 as the first argument, only if the user cancelled; otherwise nothing
        // is sent.
        if (notification.VpnConnectionDuration.TotalSecondsRounded() > 0)
        {
            _messagingBus.RaiseEvent(new DisconnectedNotification(notification.VpnConnectionDuration.TotalSecondsRounded(), ExtractSubdomain(domainName), notification.VPNProviderVersion), notification.ConnectionId, notification.ConnectionFlowId);
        }
        else if (_userCancelledConnection)
        {
            _messagingBus.RaiseEvent(new ConnectingCancelledNotification(-1, ExtractSubdomain(domainName), notification.VPNProviderVersion), notification.ConnectionId, notification.ConnectionFlowId);
        }

        // The flag is cleared on every Disconnected status, whether or not anything was reported,
        // so a cancel affects only the next disconnect.
        _userCancelledConnection = false;
    }

    private void SendConnectionSuccessNotification(
        ServerDescription description,
        VpnConnectionServiceStatusChanged notification)
    {
        // Repeated Connected statuses for the same connection ID raise only one success
        // notification.
        if (IsSuccessNotificationAlreadySent(notification))
        {
            return;
        }

        // The ID is stored before raising the notification so that later duplicates are
        // suppressed.
        _connectionId = notification.ConnectionId;

        // The server's public key goes through ExtractSubdomain, so only its text before the first
        // dot is sent.
        _messagingBus.RaiseEvent(new ConnectedSuccessNotification(-1, ExtractSubdomain(description.ServerConnectRelatedInfo.PublicKey), description, notification.VPNProviderVersion), notification.ConnectionId, notification.ConnectionFlowId);
    }

    private bool IsSuccessNotificationAlreadySent(VpnConnectionServiceStatusChanged notification)
    {
        return notification.ConnectionId.Equals(_connectionId);
    }
}
