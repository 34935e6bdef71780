/*
 * Content block whose list of grouped items is filled once from the constructor's sequence. The
 * getter-only collection always stays the same instance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicGroupedContentBlock : DynamicBaseItem
{
    public ObservableCollection<DynamicGroupedContentItem> BulletTypeItems { get; } = [];

    public DynamicGroupedContentBlock(IEnumerable<DynamicGroupedContentItem> items)
    {
        BulletTypeItems.AddRange(items);
    }
}
