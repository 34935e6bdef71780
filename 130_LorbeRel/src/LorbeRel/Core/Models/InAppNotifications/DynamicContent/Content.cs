/*
 * Collects dynamic content items in order and folds consecutive grouped items into shared blocks.
 */
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;

namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class Content
{
    public string ImageName { get; set; }

    public string ImageUrl { get; set; }

    public bool HasImage => !string.IsNullOrWhiteSpace(ImageName);

    public List<BasicItem> ContentItems { get; set; } = new();

    /// <summary>
    /// Null is ignored. A grouped item joins the last entry when that entry is a
    /// GroupedContentBlock, whatever its Type. Adding bullet, bullet, body text, number therefore
    /// gives [block of two bullets, body text, block of one number].
    /// </summary>
    public void Add(BasicItem? newItem)
    {
        if (newItem is null)
        {
            return;
        }

        if (newItem is GroupedContentItem groupedNewItem)
        {
            AddGroupedItem(groupedNewItem);
            return;
        }

        ContentItems.Add(newItem);
    }

    private void AddGroupedItem(GroupedContentItem groupedNewItem)
    {
        var lastItemIfGroupedBlock = ContentItems.LastOrDefault() as GroupedContentBlock;

        if (lastItemIfGroupedBlock is not null)
        {
            lastItemIfGroupedBlock.Items.Add(groupedNewItem);
        }
        else
        {
            ContentItems.Add(new GroupedContentBlock(groupedNewItem));
        }
    }
}
