/*
 * Shows the three dedicated-server toasts in the shared notification area and reports each one to
 * analytics. Each Show method builds a view model and wraps it in an ErrorNotificationAreaMessage
 * with a fixed id. It hands the message to the notification manager, then raises an item-shown
 * event whose name identifies that toast. The could-not-connect and too-many-connections view
 * models get the trust pass URL provider, settings manager, browser and events, while the
 * activating view model takes none. The service keeps no state beyond its injected dependencies,
 * so the methods can be called in any order.
 */
using System;
using System.Windows;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Vpn.Notifications.DedicatedServersNotifications.ViewModels;
using BrareVan.LorbeRel.Vpn.Notifications.Translations;
using BrareVan.UI.Aurora.Controls.Notifications;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Vpn.Notifications.DedicatedServersNotifications;

internal class DedicatedServersNotificationService : Contracts.IDedicatedServersNotificationService
{
    /// <summary>
    /// Same literal that the session limit and trusted Wi-Fi services pass, so all these toasts
    /// share one area.
    /// </summary>
    private const string NotificationAreaName = "CommonNotificationArea";

    private readonly INotificationManager _notificationManager;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly IRemoteConfigSettingsManager _settingsManager;
    private readonly IBrowser _browser;
    private readonly IBridaLiaUiEvents _events;

    public DedicatedServersNotificationService(
        INotificationManager notificationManager,
        ITrustPassUrlProvider trustPassUrlProvider,
        IRemoteConfigSettingsManager settingsManager,
        IBrowser browser,
        IBridaLiaUiEvents events)
    {
        _notificationManager = notificationManager;
        _trustPassUrlProvider = trustPassUrlProvider;
        _settingsManager = settingsManager;
        _browser = browser;
        _events = events;
    }

    public void ShowActivatingServerNotification()
    {
        var viewModel = new ActivatingServerNotificationViewModel();
        // OnClose asks the manager to show the next pending notification once this one is closed.
        var message = new ErrorNotificationAreaMessage
        {
            Id = "DedicatedServersActivatingServerNotification",
            Content = viewModel,
            AreaName = NotificationAreaName,
            OnClose = async () => await _notificationManager.ShowNext()
        };
        _notificationManager.Show(message);
        // The empty first and last arguments carry no extra context; only the toast name and item
        // type vary between the three methods.
        _events.ItemShown(string.Empty, "dedicated_server_configuring_toast", FendaTo.Core.Enums.UIItemType.DialogMessage, string.Empty);
    }

    public void ShowCouldNotConnectNotification()
    {
        // Each call creates a new view model, so two calls produce two separate toasts with the
        // same id.
        var viewModel = new CouldNotConnectNotificationViewModel(_trustPassUrlProvider, _settingsManager, _browser, _events);
        var message = new ErrorNotificationAreaMessage
        {
            Id = "DedicatedServersCouldNotConnectNotification",
            Content = viewModel,
            AreaName = NotificationAreaName,
            OnClose = async () => await _notificationManager.ShowNext()
        };
        _notificationManager.Show(message);
        _events.ItemShown(string.Empty, "dedicated_server_connection_error_toast", FendaTo.Core.Enums.UIItemType.DialogMessage, string.Empty);
    }

    public void ShowTooManyConnectionsNotification()
    {
        var viewModel = new TooManyConnectionsNotificationViewModel(_trustPassUrlProvider, _settingsManager, _browser, _events);
        var message = new ErrorNotificationAreaMessage
        {
            Id = "DedicatedServersTooManyConnectionsNotification",
            Content = viewModel,
            AreaName = NotificationAreaName,
            OnClose = async () => await _notificationManager.ShowNext()
        };
        _notificationManager.Show(message);
        _events.ItemShown(string.Empty, "dedicated_server_session_limit_toast", FendaTo.Core.Enums.UIItemType.DialogMessage, string.Empty);
    }
}
