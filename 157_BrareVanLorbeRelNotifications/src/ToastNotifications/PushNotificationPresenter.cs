#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Notifications.ToastNotifications;

/// <summary>
/// Shows a notification-center notice as a toast: its title and body, one button per action opening the action's URL
/// (trusted when the notice is), and the message id in the arguments so an activation can be matched to the notice.
/// </summary>
public class PushNotificationPresenter(IActionCenterNotificationManager actionCenter) : IPushNotificationPresenter
{
    public Task ProcessNotification(NotificationCenterPayload payload,
        NotificationAnalyticsEvent? toastActivatedAnalyticsEvent = null,
        NotificationAnalyticsEvent? actuallyPresentedAnalyticsEvent = null,
        NotificationAnalyticsEvent? defaultActionEventData = null,
        NotificationAnalyticsEvent? actionButtonEventData = null)
    {
        var notice = payload.Message.UserNotification;
        var attributes = payload.Message.Data?.Event?.Attributes;
        var messageId = payload.Message.Data?.Metadata?.MessageId ?? Guid.NewGuid().ToString();
        var openUrl = attributes?.Trusted == true ? Consts.DeeplinkActionOpenTrustedUrl : Consts.DeeplinkActionOpenUrl;
        string Arguments(string? url, NotificationAnalyticsEvent? interaction) => ObjectCompressor.CompressObject(new NotificationActionArgs(
            Consts.LorbeRelNotificationCenter,
            url is null ? new() { ["MessageId"] = messageId } : new Dictionary<string, string> { ["MessageId"] = messageId, [openUrl] = url },
            new NotificationAnalyticsData(notice?.Title ?? string.Empty, null, NotificationOrigin.NotificationCenter) { InteractionAnalytics = interaction }));

        return actionCenter.ShowNotificationAsync(new Notification(
            notice?.Title,
            notice?.Body,
            Arguments(notice?.Actions?.FirstOrDefault()?.Url, defaultActionEventData ?? toastActivatedAnalyticsEvent),
            new NotificationAnalyticsData(notice?.Title ?? string.Empty, null, NotificationOrigin.NotificationCenter)
            {
                ShowAnalytics = actuallyPresentedAnalyticsEvent,
                InteractionAnalytics = defaultActionEventData ?? toastActivatedAnalyticsEvent,
            },
            (notice?.Actions ?? []).Where(a => a.Name is not null)
                .Select(a => NotificationAction.Create(a.Name!, Arguments(a.Url, actionButtonEventData), true)).ToList(),
            messageId,
            Consts.LorbeRelNotificationCenter)
        {
            AppLogoOverrideImage = Uri.TryCreate(attributes?.Icon, UriKind.Absolute, out var icon) ? icon : null,
        }, 0);
    }
}
