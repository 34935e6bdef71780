/*
 * Asynchronously builds alert InAppNotificationData from a NotificationCenterPayload, using types
 * from the same two notification contract namespaces.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Monitor.NotificationCenter;
#nullable enable

internal interface IMonitorInAppNotificationBuilder
{
    Task<InAppNotificationData> CreateAlertNotification(NotificationCenterPayload payload);
}
