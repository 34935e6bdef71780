/*
 * Shows and closes the trusted Wi-Fi toast under one fixed id. Showing sends a connection
 * notification message whose content is a new, empty view model and whose expiry and grace periods
 * are TimeSpan.MaxValue. Closing routes the manager call through the dispatcher, while showing
 * calls the manager directly.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Vpn.Notifications.ConnectionPauseNotification;
using BrareVan.LorbeRel.Vpn.Notifications.TrustedWifiNotification.ViewModels;
using BrareVan.UI.Aurora.Controls.Notifications;
using IDispatcher = BrareVan.LorbeRel.Shell.Abstractions.Dispatchers.IDispatcher;

namespace BrareVan.LorbeRel.Vpn.Notifications.TrustedWifiNotification;

internal class TrustedWifiNotificationService : ITrustedWifiNotificationService
{
    private readonly INotificationManager _notificationManager;
    private readonly IDispatcher _dispatcher;
    /// <summary>
    /// The same id is used to show and to close the toast, so the close call targets exactly this
    /// toast.
    /// </summary>
    private const string TrustedWifiNotificationId = "TrustedWifiNotification";

    public TrustedWifiNotificationService(INotificationManager notificationManager, IDispatcher dispatcher)
    {
        _notificationManager = notificationManager;
        _dispatcher = dispatcher;
    }

    public void ShowTrustedWifiNotification()
    {
        // Both timing values are at their maximum, so the toast stays until
        // CloseTrustedWifiNotification runs.
        _notificationManager.Show(new ConnectionNotificationMessage
        {
            Id = TrustedWifiNotificationId,
            Content = new TrustedWifiNotificationViewModel(),
            AreaName = "CommonNotificationArea",
            ExpirationTime = TimeSpan.MaxValue,
            GracePeriod = TimeSpan.MaxValue
        });
    }

    public async Task CloseTrustedWifiNotification()
    {
        // Only closing is dispatched; the show method above calls the manager from whatever thread
        // invokes it.
        await _dispatcher.InvokeAsync(async () =>
        {
            await _notificationManager.CloseNotification(TrustedWifiNotificationId);
        });
    }
}
