/*
 * Block of mixed items that are added to an observable collection at construction, so a bound view
 * can show them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicButtonsBlock : DynamicBaseItem
{
    public ObservableCollection<DynamicBaseItem> BlockItems { get; } = new();

    public DynamicButtonsBlock(IEnumerable<DynamicBaseItem> items)
    {
        BlockItems.AddRange(items);
    }
}
