/*
 * Automation peer for OldSelectableMenuListView that keeps its base selector behaviour and
 * represents each item with a stock ListBoxItemAutomationPeer.
 */
using System.Windows.Automation.Peers;

namespace BrareVan.LorbeRel.Shell.Main.Controls;

internal class OldSelectableMenuListViewAutomationPeer : SelectorAutomationPeer
{
    public OldSelectableMenuListViewAutomationPeer(OldSelectableMenuListView owner)
        : base(owner)
    {
    }

    protected override ItemAutomationPeer CreateItemAutomationPeer(object item)
    {
        return new ListBoxItemAutomationPeer(item, this);
    }
}
