/*
 * Data holder for one in-app notification, carrying its identifiers, user, classification, state,
 * display flags and optional toast payload and analytics.
 */
using System;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter;using LorbeRel.Core.Models.NotificationCenter.Contracts;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

namespace BrareVan.LorbeRel.Notifications.Contracts;

public class InAppNotificationData
{
    /// <summary>
    /// Each new instance gets a fresh GUID string unless this is overwritten, for example by
    /// deserialization.
    /// </summary>
    public string MessageId { get; set; } = Guid.NewGuid().ToString();
    public int UserId { get; set; }
    public InAppNotificationType Type { get; set; }
    public InAppNotificationEventType? InAppNotificationType { get; set; }
    public InAppNotificationPriority Priority { get; set; }
    public AppNotification? AppNotification { get; set; }
    public DateTime Created { get; set; }
    public AckTrackTypes Tracked { get; set; }
    public Guid Id { get; set; }
    public InAppNotificationState State { get; set; }
    public bool Trusted { get; set; }
    public string? UserLocale { get; set; }
    public NotificationOrigin Origin { get; set; }
    public bool DeleteOnInteraction{ get; set; }
    public bool SkipPreview { get; set; }
    /// <summary>
    /// Identity check on Id alone: MessageId and every other property are ignored, and a null
    /// argument yields false.
    /// </summary>
    public bool EqualsById(InAppNotificationData? other) => other?.Id == Id;
    public object? ShowAnalytics { get; set; }
    public object? InteractionAnalytics { get; set; }
}
