/*
 * Declares one async step that turns a notification center payload into in-app notification data
 * for a leaked email.
 */
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.DarkWebMonitor.Interfaces;

internal interface IDarkWebMonitorInAppNotificationBuilder
{
    Task<InAppNotificationData> CreateLeakedEmailNotification(NotificationCenterPayload payload);
}
