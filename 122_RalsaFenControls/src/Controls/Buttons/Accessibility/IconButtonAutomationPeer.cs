/*
 * An automation peer for buttons that, when the owner is an IconButton with
 * IgnoreTooltipWhenNarrating set, reports only the explicit AutomationProperties.HelpText, so
 * WPF's fallback to the tooltip text is skipped.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace RalsaFen.Controls.Controls.Buttons.Accessibility;

public class IconButtonAutomationPeer : ButtonAutomationPeer
{
    public IconButtonAutomationPeer(Button owner) : base(owner)
    {
    }

    protected override string GetHelpTextCore()
    {
        if ((Owner as IconButton)?.IgnoreTooltipWhenNarrating != true) return base.GetHelpTextCore();

        return AutomationProperties.GetHelpText(Owner);
    }
}
