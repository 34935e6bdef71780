/*
 * Extends the WPF combo-box automation peer in two ways. The localized control type uses a custom
 * type name when the owner has one, and falls back to the base value otherwise. The child list
 * adds the peers returned by GenericAutomationPeer.GetChildPeers to the base children.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using RalsaFen.Controls.Controls.Accessibility;

namespace RalsaFen.Controls.Controls.Buttons.Accessibility;

internal class ComboBoxAutomationPeer : System.Windows.Automation.Peers.ComboBoxAutomationPeer
{
    public ComboBoxAutomationPeer(ComboBox owner) : base(owner)
    {
    }

    protected override string GetLocalizedControlTypeCore()
    {
        return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner,
            base.GetLocalizedControlTypeCore());
    }

    protected override List<AutomationPeer> GetChildrenCore()
    {
        var baseChildren = base.GetChildrenCore();
        // If the base returns no list, the extra peers are dropped and an empty list is returned
        // instead.
        baseChildren?.AddRange(GenericAutomationPeer.GetChildPeers(Owner));
        return baseChildren ?? new List<AutomationPeer>(0);
    }
}
