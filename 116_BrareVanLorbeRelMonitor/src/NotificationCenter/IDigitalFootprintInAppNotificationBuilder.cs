/*
 * Asynchronously builds InAppNotificationData from a NotificationCenterPayload for digital
 * footprint notifications, using types from two notification contract namespaces.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Monitor.NotificationCenter;
#nullable enable

internal interface IDigitalFootprintInAppNotificationBuilder
{
    Task<InAppNotificationData> CreateNotification(NotificationCenterPayload payload);
}
