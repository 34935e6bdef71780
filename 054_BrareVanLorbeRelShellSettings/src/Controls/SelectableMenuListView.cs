/*
 * Selector that wraps items in SelectableMenuListViewItem containers and selects an item when its
 * container reports a click through NotifyItemClicked. The selection is written with
 * SetCurrentValue. The selection-invalidated automation event is raised only when some automation
 * client listens for selection events. The nested peer presents each item to automation as a
 * list-box item.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BrareVan.LorbeRel.Shell.Settings.Controls;

[ExcludeFromCodeCoverage]
internal class SelectableMenuListView : Selector
{
    protected override DependencyObject GetContainerForItemOverride()
        => new SelectableMenuListViewItem();

    /// <summary>
    /// An item that already is a SelectableMenuListViewItem is used as its own container, with no
    /// wrapper added.
    /// </summary>
    protected override bool IsItemItsOwnContainerOverride(object item)
        => item is SelectableMenuListViewItem;

    protected override AutomationPeer OnCreateAutomationPeer()
        => new SelectableMenuListViewAutomationPeer(this);

    internal void NotifyItemClicked(SelectableMenuListViewItem clickedItem)
    {
        // Maps the clicked container back to its data item; for an item that is its own container,
        // this is the container itself.
        var item = ItemContainerGenerator.ItemFromContainer(clickedItem);

        SetSelectedItem(item);
    }

    private void SetSelectedItem(object item)
    {
        // A null item is ignored, so a click never clears the selection.
        if (item is null)
        {
            return;
        }

        // SetCurrentValue changes the value while keeping any binding on SelectedItem; SetValue
        // would replace the binding.
        SetCurrentValue(SelectedItemProperty, item);

        // Notify the automation peer that the selection has changed
        if (AutomationPeer.ListenerExists(AutomationEvents.SelectionPatternOnInvalidated) ||
            AutomationPeer.ListenerExists(AutomationEvents.SelectionItemPatternOnElementSelected) ||
            AutomationPeer.ListenerExists(AutomationEvents.SelectionItemPatternOnElementAddedToSelection) ||
            AutomationPeer.ListenerExists(AutomationEvents.SelectionItemPatternOnElementRemovedFromSelection))
        {
            (UIElementAutomationPeer.CreatePeerForElement(this) as SelectableMenuListViewAutomationPeer)?
                .RaiseAutomationEvent(AutomationEvents.SelectionPatternOnInvalidated);
        }
    }

    private class SelectableMenuListViewAutomationPeer : SelectorAutomationPeer
    {
        public SelectableMenuListViewAutomationPeer(SelectableMenuListView owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Each item appears to UI automation as a list-box item.
        /// </summary>
        protected override ItemAutomationPeer CreateItemAutomationPeer(object item)
            => new ListBoxItemAutomationPeer(item, this);
    }
}
