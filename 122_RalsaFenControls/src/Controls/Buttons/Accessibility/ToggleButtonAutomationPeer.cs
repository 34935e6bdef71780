/*
 * A checkbox-based automation peer that announces its owner as a button, with the custom localized
 * type name or "Toggle switch." as its spoken type.
 */
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using RalsaFen.Controls.Controls.Accessibility;

namespace RalsaFen.Controls.Controls.Buttons.Accessibility;

internal class ToggleButtonAutomationPeer : CheckBoxAutomationPeer
{
    public ToggleButtonAutomationPeer(CheckBox owner) : base(owner)
    {
    }

    protected override string GetLocalizedControlTypeCore()
    {
        return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner,
            "Toggle switch.");
    }

    /// <summary>
    /// Reports Button as the control type while keeping the toggle behaviour inherited from the
    /// checkbox peer, so assistive tools can still read and change the checked state.
    /// </summary>
    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        return AutomationControlType.Button;
    }
}
