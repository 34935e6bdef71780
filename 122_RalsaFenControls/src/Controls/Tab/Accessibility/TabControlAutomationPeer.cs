/*
 * Automation peer for a tab control that reports the base peer's children, followed by the peers
 * that GenericAutomationPeer.GetChildPeers returns for the owner.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using RalsaFen.Controls.Controls.Accessibility;

namespace RalsaFen.Controls.Controls.Tab.Accessibility;

public class TabControlAutomationPeer : System.Windows.Automation.Peers.TabControlAutomationPeer
{
    public TabControlAutomationPeer(System.Windows.Controls.TabControl owner) : base(owner)
    {
    }

    protected override List<AutomationPeer> GetChildrenCore()
    {
        List<AutomationPeer>? children = base.GetChildrenCore();

        children?.AddRange(GenericAutomationPeer.GetChildPeers(Owner));

        // If the base returns null, an empty list is returned instead.
        children ??= new List<AutomationPeer>(0);

        return children;
    }
}
