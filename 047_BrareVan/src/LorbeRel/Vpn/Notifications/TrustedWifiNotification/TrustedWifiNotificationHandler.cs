/*
 * Reacts to each auto-connect change by showing the trusted Wi-Fi toast or closing it. The toast
 * is shown when the network is auto-connectable, the Wi-Fi is trusted and the user is logged in.
 * Otherwise it is closed, including when the event is null.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Messages.AutoConnect;

namespace BrareVan.LorbeRel.Vpn.Notifications.TrustedWifiNotification;

internal class TrustedWifiNotificationHandler : IEventHandler<AutoConnectChanged>
{
    private readonly ITrustedWifiNotificationService _trustedWifiNotificationService;
    private readonly IConnectionPermissionChecker _connectionPermissionChecker;

    public TrustedWifiNotificationHandler(ITrustedWifiNotificationService trustedWifiNotificationService,
        IConnectionPermissionChecker connectionPermissionChecker)
    {
        _trustedWifiNotificationService = trustedWifiNotificationService;
        _connectionPermissionChecker = connectionPermissionChecker;
    }

    /// <summary>
    /// The login check runs only when both event flags are true, because &amp;&amp; short-circuits.
    /// For example, IsWifiTrusted false closes the toast without asking the permission checker.
    /// </summary>
    public async Task Handle(AutoConnectChanged notification, CancellationToken cancellationToken)
    {
        // Check if notification is null or conditions for showing are not met, then close the notification
        if (notification is null || !(notification.IsNetworkAutoConnectable
                                      && notification.IsWifiTrusted &&
                                      _connectionPermissionChecker.IsUserLoggedIn()))
        {
            // Returning here keeps a failed condition from falling through to the show call below.
            await _trustedWifiNotificationService.CloseTrustedWifiNotification();
            return;
        }

        // If all conditions are met, show the notification
        _trustedWifiNotificationService.ShowTrustedWifiNotification();
    }
}
