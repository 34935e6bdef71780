/*
 * Exposes a Modal to UI Automation as a window, taking its dialog flag from AutomationProperties
 * and choosing its type name by precedence.
 */
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using BrareVan.UI.Aurora.Controls.Extensions;

namespace BrareVan.UI.Aurora.Controls.Controls.Layout.Accessibility;

public class ModalAutomationPeer : WindowAutomationPeer
{
    public ModalAutomationPeer(Modal owner) : base(owner)
    {
    }

    protected override bool IsDialogCore()
    {
        return AutomationProperties.GetIsDialog(Owner);
    }

    protected override string GetLocalizedControlTypeCore()
    {
        // The custom localized name wins, then DialogTypeName, then the window default; ?? skips
        // only null, so an empty string still wins.
        return ExtendedAutomationProperties.GetCustomLocalizedTypeName(Owner) ?? ((Modal)Owner).DialogTypeName ?? base.GetLocalizedControlTypeCore();
    }
}
