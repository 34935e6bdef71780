using System.Windows.Automation.Peers;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.UI.Aurora.Controls.Controls.Checkboxes.Accessibility;

internal class ToggleButtonAutomationPeer : CheckBoxAutomationPeer
{
    private const string ToggleSwitch = "Toggle switch";

    public ToggleButtonAutomationPeer(System.Windows.Controls.CheckBox owner) : base(owner)
    {
    }

    protected override string GetLocalizedControlTypeCore()
    {
        // With no custom type name set, the control is announced as "Toggle switch.".
        return ExtendedAutomationProperties.GetCustomLocalizedTypeNameWithFallback(Owner, $"{ToggleSwitch}.");
    }

    protected override AutomationControlType GetAutomationControlTypeCore()
    {
        // NOTE: setting the automation control type to something else other than `Button` causes a regression in the Narrator reader
        // where it says "Button" instead of the expected "Toggle switch"
        // It also applies on the field level
        return AutomationControlType.Button;
    }
}
