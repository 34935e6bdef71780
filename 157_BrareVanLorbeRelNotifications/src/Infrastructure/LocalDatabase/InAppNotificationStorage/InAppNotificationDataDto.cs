/*
 * Shape of one stored in-app notification row, written and read by InAppNotificationRepository
 * through InAppNotificationsMapper. Its Id comes from LiteDbItem.
 */
using System;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using BrareVan.LorbeRel.Notifications.Contracts;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.LocalDatabase.InAppNotificationStorage;

/// <summary>
/// Makes LiteDb index Created and list rows newest first.
/// </summary>
[OrderField("Created")]
public class InAppNotificationDataDto : LiteDbItem
{
    /// <summary>
    /// A value of 0 makes the row visible to every user when the repository filters by user.
    /// </summary>
    public int UserId { get; set; }
    public InAppNotificationType Type { get; set; }
    public InAppNotificationEventType? InAppNotificationType { get; set; }
    public InAppNotificationPriority Priority { get; set; }
    public PushNotification? PushNotification { get; set; }
    public AppNotification AppNotification { get; set; }
    public DateTime Created { get; set; }
    public AckTrackTypes Tracked { get; set; }
    public string MessageId { get; set; }
    public InAppNotificationState State { get; set; }
    public bool Trusted { get; set; }
    public string UserLocale { get; set; }
    public bool DeleteOnInteraction { get; set; }
    public bool SkipPreview { get; set; }
    public NotificationOrigin Origin { get; set; }
}
