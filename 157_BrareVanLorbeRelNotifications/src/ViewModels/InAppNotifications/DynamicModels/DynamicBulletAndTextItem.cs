/*
 * Bullet-and-text entry in grouped content: the base takes the item and the event facade, and this
 * type only records whether the item's style is a checkmark.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicBulletAndTextItem : DynamicGroupedContentItem
{
    public bool IsCheckmark { get; }

    public DynamicBulletAndTextItem(BulletAndTextItem bulletAndText, Communication.InProcess.IEventFacade eventFacade)
        : base(bulletAndText, eventFacade)
    {
        IsCheckmark = bulletAndText.Style == StyleType.Checkmark;
    }
}
