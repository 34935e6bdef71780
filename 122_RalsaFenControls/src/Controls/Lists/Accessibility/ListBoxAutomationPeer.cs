/*
 * Extends the framework list box peer so that UI Automation sees, besides the item peers, the
 * extra child peers that GenericAutomationPeer.GetChildPeers collects for the owner.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using RalsaFen.Controls.Controls.Accessibility;

namespace RalsaFen.Controls.Controls.Lists.Accessibility
{
    /// <summary>
    /// AutomationPeer for the <see cref="ListBox"/> control.
    /// </summary>
    public class ListBoxAutomationPeer : System.Windows.Automation.Peers.ListBoxAutomationPeer
    {
        public ListBoxAutomationPeer(System.Windows.Controls.ListBox owner)
            : base(owner)
        {
        }
        
        protected override List<AutomationPeer> GetChildrenCore()
        {
            var children = base.GetChildrenCore();
            // When the base returns null the extra peers are skipped and an empty list is returned
            // instead, so callers never receive null.
            children?.AddRange(GenericAutomationPeer.GetChildPeers(base.Owner));
            children ??= new List<AutomationPeer>(0);
            return children;
        }
    }
}
