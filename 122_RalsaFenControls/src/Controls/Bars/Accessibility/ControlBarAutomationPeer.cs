/*
 * Automation peer for control bars that narrates the CustomLocalizedTypeName attached value when
 * set, or else the base type name, and returns an empty child list in place of null.
 */
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using RalsaFen.Controls.Controls.Accessibility;

namespace RalsaFen.Controls.Controls.Bars.Accessibility;

internal class ControlBarAutomationPeer : FrameworkElementAutomationPeer
{
    public ControlBarAutomationPeer(Control owner) : base(owner)
    {
    }

    protected override string GetLocalizedControlTypeCore()
    {
        return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner, base.GetLocalizedControlTypeCore());
    }

    protected override List<AutomationPeer> GetChildrenCore()
    {
        var items = base.GetChildrenCore();
        items ??= new List<AutomationPeer>();
        return items;
    }
}
