/*
 * Stored row for one notification center history entry. OrderField makes LiteDb index DeliveryDate
 * and list the most recently delivered entries first.
 */
using System;
using LorbeRel.Core.Models.NotificationCenter;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.LocalDatabase.NotificationCenterStorage;

[OrderField("DeliveryDate")]
public class NotificationCenterHistoryItemDto : LiteDbItem
{
    public DateTime DeliveryDate { get; set; }
    public string Topic { get; set; }
    public AckTrackTypes Tracked { get; set; }
    public string NotificationCenterPayload { get; set; }
}
