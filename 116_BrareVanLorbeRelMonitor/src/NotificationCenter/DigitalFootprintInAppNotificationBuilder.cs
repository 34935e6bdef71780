/*
 * Builds the in-app notification card for a digital-footprint notification-center payload. Title,
 * body and call-to-action come from the payload, and the icon is a fixed packaged SVG. The card is
 * marked non-dismissible and trusted, stamped with the current UTC time, and returned as an
 * already completed task because nothing is awaited.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Application.Services.InAppNotifications;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Monitor.NotificationCenter;

/// <inheritdoc cref="IDigitalFootprintInAppNotificationBuilder"/>
internal class DigitalFootprintInAppNotificationBuilder : IDigitalFootprintInAppNotificationBuilder
{
    private const string IconSource = "pack://application:,,,/BrareVan.LorbeRel.Monitor;component/Resources/Digitalfootprint.svg";

    /// <inheritdoc />
    public Task<InAppNotificationData> CreateNotification(NotificationCenterPayload payload)
    {
        // The event attributes supply the button text and target URL, and the user notification
        // supplies the title and body.
        var attributes = payload.Message?.Data?.Event?.Attributes;
        var userNotification = payload.Message?.UserNotification;

        var notification = InAppNotificationBuilder
            .New(NotificationOrigin.NotificationCenter)
            .OfType(InAppNotificationType.Cosmetic)
            .WithWebUrlActions(attributes.Cta, attributes.Url)
            .WithTitle(userNotification.Title)
            .WithBody(userNotification.Body)
            .WithIcon(IconSource)
            .SvgImages();

        notification.AppNotification.Dismissible = false;
        notification.Created = DateTime.UtcNow;
        notification.Trusted = true;

        return Task.FromResult(notification);
    }
}
