/*
 * A Selector that wraps items in SelectableMenuListViewItem containers and selects an item only
 * when its container reports a click or Enter or Space, skipping items that are IMainTab with
 * IsButton set. Selection is set with SetCurrentValue, which raises SelectionChanged for listeners
 * such as NavigationControl, and a selection-invalidated automation event follows when a client is
 * listening. Each generated container is watched for visibility changes so that the automation
 * peer, which lists only visible items, rebuilds its children.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

namespace BrareVan.LorbeRel.Shell.Main.Controls;

internal class SelectableMenuListView : Selector
{
    protected override DependencyObject GetContainerForItemOverride()
    {
        return new SelectableMenuListViewItem();
    }

    protected override bool IsItemItsOwnContainerOverride(object item)
    {
        return item is SelectableMenuListViewItem;
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new SelectableMenuListViewAutomationPeer(this);
    }

    protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
    {
        base.PrepareContainerForItemOverride(element, item);

        if (element is UIElement container)
        {
            // Subscribed per container here and removed in ClearContainerForItemOverride, so
            // reused containers do not collect duplicate handlers.
            container.IsVisibleChanged += OnContainerIsVisibleChanged;
        }
    }

    protected override void ClearContainerForItemOverride(DependencyObject element, object item)
    {
        base.ClearContainerForItemOverride(element, item);

        if (element is UIElement container)
        {
            container.IsVisibleChanged -= OnContainerIsVisibleChanged;
        }
    }

    private void OnContainerIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // FromElement returns only an existing peer, so with no automation client attached nothing
        // is rebuilt.
        var automationPeer = UIElementAutomationPeer.FromElement(this);

        if (automationPeer is not null)
        {
            // Dropping the cached children makes GetChildrenCore run again and re-filter the items
            // by visibility.
            automationPeer.ResetChildrenCache();
            automationPeer.InvalidatePeer();
        }
    }

    internal void NotifyItemClicked(SelectableMenuListViewItem clickedItem)
    {
        // Maps the clicked container back to the data item it was generated for.
        var item = ItemContainerGenerator.ItemFromContainer(clickedItem);
        SetSelectedItem(item);
    }

    private void SetSelectedItem(object item)
    {
        // Example: a tab with IsButton true is clicked; the method returns, SelectedItem keeps its
        // previous value and no SelectionChanged fires, so NavigationControl runs no command for
        // it.
        if (item is null || IsTabButton(item))
        {
            return;
        }

        // Keeps any binding on SelectedItem; re-picking the current item raises no
        // SelectionChanged.
        SetCurrentValue(SelectedItemProperty, item);

        // Checked first so the peer is only created when a client is listening.
        if (AutomationPeer.ListenerExists(AutomationEvents.SelectionPatternOnInvalidated) ||
               AutomationPeer.ListenerExists(AutomationEvents.SelectionItemPatternOnElementSelected) ||
                AutomationPeer.ListenerExists(AutomationEvents.SelectionItemPatternOnElementAddedToSelection) ||
                AutomationPeer.ListenerExists(AutomationEvents.SelectionItemPatternOnElementRemovedFromSelection))
        {
            if (UIElementAutomationPeer.CreatePeerForElement(this) is SelectableMenuListViewAutomationPeer automationPeer)
            {
                automationPeer.RaiseAutomationEvent(AutomationEvents.SelectionPatternOnInvalidated);
            }
        }
    }

    /// <summary>
    /// True only for IMainTab instances whose IsButton is true; every other item is selectable.
    /// </summary>
    private static bool IsTabButton(object item) => item is IMainTab { IsButton: true };
}
