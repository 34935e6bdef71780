/*
 * Grouped content item that adds an image name. The base constructor sets indent and text first,
 * then ImageName replaces its empty default.
 */
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicIconAndTextItem : DynamicGroupedContentItem
{
    public string ImageName { get; set; } = string.Empty;
    public DynamicIconAndTextItem(IconAndTextItem iconAndText, IEventFacade eventFacade)
        : base(iconAndText, eventFacade)
    {
        ImageName = iconAndText.ImageName;
    }
}
