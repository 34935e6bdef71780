/*
 * Grouped content item that adds a number. The number is copied from the source after the base
 * constructor has set the indentation and tokenized text.
 */
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicNumberAndTextItem : DynamicGroupedContentItem
{
    public int Number { get; set; }

    public DynamicNumberAndTextItem(NumberAndTextItem numberAndText, IEventFacade eventFacade) : base(numberAndText, eventFacade)
    {
        Number = numberAndText.Number;
    }
}
