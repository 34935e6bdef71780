/*
 * ItemsControl whose automation peer adds the template's PART_ScrollViewer to the UI Automation
 * tree, placing it after the children the base peer reports.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace BrareVan.LorbeRel.Shell.Settings.Controls;

[ExcludeFromCodeCoverage(Justification = "Logic-free")]
internal class SettingsItemsControl : ItemsControl
{
    protected override AutomationPeer OnCreateAutomationPeer()
        => new ExposingScrollViewerItemsControlPeer(this);

    // https://learn.microsoft.com/en-us/archive/blogs/phaniraj/scrollviewer-automation-peer-doesnt-get-exposed-to-uia
    private class ExposingScrollViewerItemsControlPeer : ItemsControlAutomationPeer
    {
        public ExposingScrollViewerItemsControlPeer(ItemsControl owner) : base(owner)
        {
        }

        protected override ItemAutomationPeer CreateItemAutomationPeer(object item)
        {
            return null!;
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            // The base call may return null, so an empty list is used to make the Add below work.
            List<AutomationPeer>? childrenCore = base.GetChildrenCore() ?? new List<AutomationPeer>();

            ItemsControl viewer = (ItemsControl)Owner;
            // The scroll viewer is added only when the template has a ScrollViewer part with that
            // name and a peer can be created for it.
            if (viewer.Template.FindName("PART_ScrollViewer", viewer) is ScrollViewer sv
                && UIElementAutomationPeer.CreatePeerForElement(sv) is AutomationPeer peer)
            {
                childrenCore.Add(peer);
            }

            return childrenCore;
        }
    }
}
