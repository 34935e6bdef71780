#nullable enable
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Application.Services.InAppNotifications;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.InAppNotifications;

/// <summary>
/// Keeps a notification-center notice as an in-app notification: the event's title, body and icon, with its call to
/// action opening the notice's first URL; the notice's message id, type, expiry and trust are kept with it.
/// </summary>
public class InAppNotificationPresenter(IInAppNotificationService inAppNotificationService) : IInAppNotificationPresenter
{
    public Task ProcessNotification(NotificationCenterPayload payload)
    {
        var attributes = payload.Message.Data?.Event?.Attributes ?? new Attributes();
        var url = payload.Message.UserNotification?.Actions?.FirstOrDefault()?.Url ?? attributes.Url;
        var builder = InAppNotificationBuilder.New(NotificationOrigin.NotificationCenter)
            .OfType(attributes.CtaName is null || url is null ? InAppNotificationType.NcDetails : InAppNotificationType.NcAction)
            .WithTitle(attributes.Title).WithBody(attributes.Body).WithIcon(attributes.Icon);
        var notification = (attributes.CtaName is null || url is null ? builder : builder.WithWebUrlActions(attributes.CtaName, url)).SvgImages();
        notification.MessageId = payload.Message.Data?.Metadata?.MessageId ?? notification.MessageId;
        notification.InAppNotificationType = payload.Message.Data?.Event?.Type;
        notification.Created = DateTime.UtcNow;
        notification.Trusted = attributes.Trusted;
        notification.UserLocale = attributes.UserLocale;
        notification.AppNotification!.Expiry = attributes.Expiry;
        notification.AppNotification.Dismissible = attributes.Dismissible;
        inAppNotificationService.AddNotification(notification);
        return Task.CompletedTask;
    }
}
