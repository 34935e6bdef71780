/*
 * Automation peer for the tree view that keeps the standard tree view behaviour but passes its
 * name and localized control type through the GenericAutomationPeer helpers, which receive the
 * owner and the base value.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using BrareVan.UI.Aurora.Controls.Accessibility;

namespace BrareVan.UI.Aurora.Controls.Controls.Lists.Accessibility;

public class TreeViewAutomationPeer : System.Windows.Automation.Peers.TreeViewAutomationPeer
{
    public TreeViewAutomationPeer(System.Windows.Controls.TreeView owner)
        : base(owner)
    {
    }

    protected override string? GetNameCore()
    {
        return GenericAutomationPeer.ComposeName(Owner, base.GetNameCore());
    }

    protected override string? GetLocalizedControlTypeCore()
    {
        return GenericAutomationPeer.ComposeLocalizedControlType(Owner, base.GetLocalizedControlTypeCore());
    }
}
