/*
 * View model for one grouped content line. It copies the indentation and turns the item's text and
 * markdown items into tokens wrapped in a DynamicExtraText. The event facade is passed through to
 * DynamicExtraText.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicGroupedContentItem
{
    public Indentation Indent { get; set; }
    /// <summary>
    /// ItemText is fixed at construction, while Indent can still be changed afterwards.
    /// </summary>
    public DynamicExtraText ItemText { get; }

    public DynamicGroupedContentItem(GroupedContentItem groupedContentItem, IEventFacade eventFacade)
    {
        Indent = groupedContentItem.Indent;

        ItemText = new DynamicExtraText(
            TextTokens.GetTextTokens(
                groupedContentItem.Text,
                groupedContentItem.MarkdownItems), eventFacade);
    }
}
