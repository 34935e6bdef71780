/*
 * A Selector that wraps its items in OldSelectableMenuListViewItem containers and sets its
 * selection when one of those containers reports a click or key press. After selecting, it raises
 * a selection-invalidated automation event, but only when some automation client is listening.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BrareVan.LorbeRel.Shell.Main.Controls;

internal class OldSelectableMenuListView : Selector
{
    protected override DependencyObject GetContainerForItemOverride()
    {
        return new OldSelectableMenuListViewItem();
    }

    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is OldSelectableMenuListViewItem;
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new OldSelectableMenuListViewAutomationPeer(this);
    }

    internal void NotifyItemClicked(OldSelectableMenuListViewItem clickedItem)
    {
        // Maps the clicked container back to the data item it was generated for.
        var item = ItemContainerGenerator.ItemFromContainer(clickedItem);
        SetSelectedItem(item);
    }

    private void SetSelectedItem(object item)
    {
        if (item is null)
        {
            return;
        }

        // SetCurrentValue keeps any binding on SelectedItem in place; picking the item already
        // selected changes nothing, so no SelectionChanged is raised.
        SetCurrentValue(SelectedItemProperty, item);

        // Checked first so the peer is only created when a client is listening.
        if (AutomationPeer.ListenerExists(AutomationEvents.SelectionPatternOnInvalidated) ||
               AutomationPeer.ListenerExists(AutomationEvents.SelectionItemPatternOnElementSelected) ||
                AutomationPeer.ListenerExists(AutomationEvents.SelectionItemPatternOnElementAddedToSelection) ||
                AutomationPeer.ListenerExists(AutomationEvents.SelectionItemPatternOnElementRemovedFromSelection))
        {
            if (UIElementAutomationPeer.CreatePeerForElement(this) is OldSelectableMenuListViewAutomationPeer automationPeer)
            {
                automationPeer.RaiseAutomationEvent(AutomationEvents.SelectionPatternOnInvalidated);
            }
        }
    }
}
