/*
 * Builds push notification data from a Braze push message. It swaps the hero image and icon URLs
 * for local cached copies, then hands the result to the notification service.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.BrazeWrapper.Sdk;
using BrareVan.LorbeRel.BrazeNotifications.Contracts;
using BrareVan.LorbeRel.BrazeNotifications.ImageCache;

namespace BrareVan.LorbeRel.BrazeNotifications.Handlers;

internal class PushNotificationHandler : IPushNotificationHandler
{
    private readonly INotificationImageDownloader _imageDownloader;
    private readonly IBrazeNotificationService _notificationService;

    public PushNotificationHandler(INotificationImageDownloader imageDownloader, IBrazeNotificationService notificationService)
    {
        _imageDownloader = imageDownloader;
        _notificationService = notificationService;
    }

    public async Task HandleAsync(BrazeWrapper.Sdk.Models.PushNotification notification, CancellationToken ct)
    {
        // The two downloads run one after the other; either result may be null, and the
        // notification is still shown with whatever came back.
        Uri? heroImage = await _imageDownloader.DownloadLocalCopyAsync(notification.ImageUrl, ct).ConfigureAwait(false);
        Uri? icon = await _imageDownloader.DownloadLocalCopyAsync(notification.IconUrl, ct).ConfigureAwait(false);

        // Action buttons are copied eagerly into an array, keeping each button's title, action and
        // URL.
        PushNotificationData pushNotificationData = new PushNotificationData(
            notification.Title,
            notification.Body,
            icon,
            heroImage,
            notification.ActionUrl,
            notification.CampaignId,
            notification.ActionButtons.Select(button =>
                new PushActionButtonData(button.Title, button.Action, button.Url)).ToArray());

        _notificationService.Show(pushNotificationData);
    }
}
