/*
 * Automation peer for SelectableMenuListView that hides items with non-visible containers from
 * automation clients. GetChildrenCore keeps only item peers whose generated container has
 * Visibility.Visible, and each item peer reports its position and set size counted over those same
 * visible items. The list view invalidates this peer when a container's visibility changes, so the
 * filtered children are rebuilt.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Shell.Main.Controls;

internal class SelectableMenuListViewAutomationPeer : SelectorAutomationPeer
{
    public SelectableMenuListViewAutomationPeer(SelectableMenuListView owner)
        : base(owner)
    {
    }

    protected override ItemAutomationPeer CreateItemAutomationPeer(object item)
    {
        return new VisibilityAwareItemPeer(item, this);
    }

    protected override List<AutomationPeer> GetChildrenCore()
    {
        // Non-item peers are dropped as well; a null base result is treated as an empty list.
        return (base.GetChildrenCore() ?? [])
            .Where(peer => peer is ItemAutomationPeer itemPeer && IsItemVisible((ItemsControl)Owner, itemPeer.Item))
            .ToList();
    }

    private static bool IsItemVisible(ItemsControl itemsControl, object item)
    {
        // An item without a generated container counts as hidden, as do containers that are Hidden
        // or Collapsed.
        if (itemsControl.ItemContainerGenerator.ContainerFromItem(item) is UIElement container)
        {
            return container.Visibility == Visibility.Visible;
        }

        return false;
    }

    private sealed class VisibilityAwareItemPeer(object item, SelectableMenuListViewAutomationPeer selectorPeer)
        : ListBoxItemAutomationPeer(item, selectorPeer)
    {
        protected override int GetSizeOfSetCore()
        {
            return VisibleItems().Count();
        }

        /// <summary>
        /// Example: items A, B (Collapsed) and C give C position 2 and set size 2. If the item is
        /// not among the visible ones, the base position is returned.
        /// </summary>
        protected override int GetPositionInSetCore()
        {
            var position = 1;

            foreach (var candidate in VisibleItems())
            {
                if (Equals(candidate, Item))
                {
                    return position;
                }

                position++;
            }

            return base.GetPositionInSetCore();
        }

        private IEnumerable<object> VisibleItems()
        {
            var itemsControl = (ItemsControl)selectorPeer.Owner;

            // Walks every item in the owner each time it is called and keeps those whose container
            // is visible.
            return itemsControl.Items
                .Cast<object>()
                .Where(candidate => IsItemVisible(itemsControl, candidate));
        }
    }
}
