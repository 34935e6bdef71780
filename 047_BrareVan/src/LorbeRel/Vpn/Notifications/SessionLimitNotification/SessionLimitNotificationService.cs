/*
 * Shows and closes a single session-limit toast, driven by the handler class below, which reacts
 * to connection errors and VPN state changes. A connection-limit error leads to a show request.
 * Under an async lock, the show checks the feature flag, requires the VPN state to be Error and
 * requires the toast not to be shown already. It then sets the shown flag, closes the retry
 * notification and shows a toast that cannot be closed and never expires. A Disconnected or
 * Connected state leads to a close request, which clears the flag and closes the toast by id
 * through the dispatcher. The shared lock orders these calls so the flag and the displayed toast
 * change together.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Connection.Contracts.ErrorNotificationService;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Notifications.Contracts;
using BrareVan.LorbeRel.Vpn.Notifications.DedicatedServersNotifications;
using BrareVan.LorbeRel.Vpn.Notifications.SessionLimitNotification.ViewModels;
using BrareVan.LorbeRel.Vpn.Notifications.Translations;
using BrareVan.UI.Aurora.Controls.Notifications;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Contracts.Models.Settings;
using IDispatcher = BrareVan.LorbeRel.Shell.Abstractions.Dispatchers.IDispatcher;
using VpnConnectionStateChanged = BrareVan.LorbeRel.Vpn.Contracts.Notifications.VpnConnectionStateChanged;

namespace BrareVan.LorbeRel.Vpn.Notifications.SessionLimitNotification;

internal class SessionLimitNotificationService : ISessionLimitNotificationService
{
    private const string NotificationId = "SessionLimitReachedNotification";
    private readonly INotificationManager _notificationManager;
    private readonly IDispatcher _dispatcher;
    private readonly IConnectionRetryNotificationService _connectionRetryNotificationService;
    private readonly Func<SessionLimitReachedNotificationViewModel> _sessionLimitReachedNotificationViewModelFactory;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;
    private readonly IBridaLiaUiEvents _events;
    private readonly ILogger<SessionLimitNotificationService> _logger;
    /// <summary>
    /// Held across the awaits in both public methods, so a show and a close never interleave.
    /// </summary>
    private readonly AsyncLock _notificationVisibilityLock = new();
    /// <summary>
    /// Only CloseSessionLimitReachedNotification clears this flag; the toast's own OnClose callback
    /// does not touch it.
    /// </summary>
    private bool _isNotificationShown;

    public SessionLimitNotificationService(
        INotificationManager notificationManager,
        IDispatcher dispatcher,
        IConnectionRetryNotificationService connectionRetryNotificationService,
        Func<SessionLimitReachedNotificationViewModel> sessionLimitReachedNotificationViewModelFactory,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        IVpnConnectionStateService vpnConnectionStateService,
        IBridaLiaUiEvents events,
        ILogger<SessionLimitNotificationService> logger)
    {
        _notificationManager = notificationManager;
        _dispatcher = dispatcher;
        _connectionRetryNotificationService = connectionRetryNotificationService;
        _sessionLimitReachedNotificationViewModelFactory = sessionLimitReachedNotificationViewModelFactory;
        _connectionFeatureConfig = connectionFeatureConfig;
        _vpnConnectionStateService = vpnConnectionStateService;
        _events = events;
        _logger = logger;
    }

    public async Task ShowSessionLimitReachedNotification(CancellationToken ct)
    {
        using var lockReleaser = await _notificationVisibilityLock.LockAsync(ct);

        // The flag is read from CurrentValue on every call, so a configuration change applies from
        // the next error onward.
        if (!_connectionFeatureConfig.CurrentValue.IsEnsSessionLimitReachedNotificationEnabled)
        {
            return;
        }

        var currentVpnState = _vpnConnectionStateService.VpnState;
        // Example: if the limit error arrives while the state is Connecting, the call returns here
        // and nothing retries it later.
        if (currentVpnState != VpnState.Error)
        {
            return;
        }

        if (_isNotificationShown)
        {
            return;
        }

        _isNotificationShown = true;
        // The retry notification is closed before the session limit toast is shown.
        await _connectionRetryNotificationService.CloseRetryNotification();
        await _notificationManager.Show(CreateNotification());
    }

    public async Task CloseSessionLimitReachedNotification(CancellationToken ct)
    {
        using var lockReleaser = await _notificationVisibilityLock.LockAsync(ct);
        if (!_isNotificationShown)
        {
            return;
        }

        _isNotificationShown = false;
        // Closing is marshalled through the dispatcher with ct, while showing above calls the
        // manager directly.
        await _dispatcher.InvokeAsync(() => _notificationManager.CloseNotification(NotificationId), ct);
    }

    /// <summary>
    /// With TimeSpan.MaxValue for expiry and grace and IsClosable false, the toast stays until
    /// CloseSessionLimitReachedNotification removes it. Each call asks the factory for a new view
    /// model. OnClose passes the ShowNext task to SafeIgnore with the logger instead of awaiting
    /// it.
    /// </summary>
    private ErrorNotificationAreaMessage CreateNotification()
    {
        return new ErrorNotificationAreaMessage
        {
            Id = NotificationId,
            Content = _sessionLimitReachedNotificationViewModelFactory(),
            AreaName = "CommonNotificationArea",
            ExpirationTime = TimeSpan.MaxValue,
            GracePeriod = TimeSpan.MaxValue,
            IsClosable = false,
            OnShown = () =>
            {
                // Reported when the manager actually displays the toast, not when it is requested.
                _events.ItemShown(string.Empty, "session_limit",
                    FendaTo.Core.Enums.UIItemType.DialogMessage, string.Empty);
            },
            OnClose = () => _notificationManager.ShowNext().SafeIgnore(_logger)
        };
    }
}

/// <summary>
/// Routes connection errors to show requests and VPN state changes to close requests on the session
/// limit service.
/// </summary>
internal class SessionLimitReachedNotificationHandler
    : IEventHandler<EnsConnectionErrorOccurred>,
        IEventHandler<VpnConnectionStateChanged>
{
    private readonly ISessionLimitNotificationService _sessionLimitNotificationService;

    public SessionLimitReachedNotificationHandler(ISessionLimitNotificationService sessionLimitNotificationService)
    {
        _sessionLimitNotificationService = sessionLimitNotificationService;
    }

    public Task Handle(EnsConnectionErrorOccurred notification, CancellationToken ct)
    {
        // Every other connection error is ignored, including when the toast is currently visible.
        if (notification.Error != EnsConnectionError.ConnectionLimitReached)
        {
            return Task.CompletedTask;
        }

        // Returns the service task, so the handler completes only after the lock is taken and the
        // show path has finished.
        return _sessionLimitNotificationService.ShowSessionLimitReachedNotification(ct);
    }

    public Task Handle(VpnConnectionStateChanged notification, CancellationToken ct)
    {
        // Closes only on Disconnected or Connected; all other states leave the toast as it is.
        if (notification.State.State is not VpnState.Disconnected and not VpnState.Connected)
        {
            return Task.CompletedTask;
        }

        return _sessionLimitNotificationService.CloseSessionLimitReachedNotification(ct);
    }
}
